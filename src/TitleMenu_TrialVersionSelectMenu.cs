/*
 * Runs the trial version's start-point page. The page picks one of three scenes and then hands off
 * to the difficulty page. Unlike the other title pages, it reads input itself. HandlerByMK tracks
 * hover, mouse confirms and cancel. HandlerByGamepad wraps the index on up and down, syncs the
 * highlight, and handles gamepad confirm and cancel. The chosen scene is exposed through
 * SceneName. Open is a plain method that shows the page within the same frame.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_TrialVersionSelectMenu
    {
        public static TitleMenu_TrialVersionSelectMenu instance;

        [Header("メニュー")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象配列")]
        [SerializeField] private GameObject[] m_SelectTargets;
        /// <summary>
        /// Shared by both handlers. Hover, mouse confirm and gamepad moves all write it.
        /// </summary>
        private int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Hightlight;

        /// <summary>
        /// Event sets it only for index 0, 1 or 2. Any other index leaves the previous value in
        /// place.
        /// </summary>
        public SceneName SceneName { get; private set; }

        public void Awake()
        {
            instance = this;
        }

        public void Open()
        {
            m_Menu.SetActive(true);
            // Open is called within the main menu's Event, so the page and the observer are ready
            // within the same frame.
            TargetChangeObserver.Initialize(m_Index);
            m_Hightlight.Move(m_SelectTargets[m_Index].transform.position);
            UiExplainer.instance.Display(m_SelectTargets[m_Index]);
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_体験版バージョン選択);
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.バージョン選択画面);
        }

        public void Update()
        {
            // The gamepad handler still runs after the mouse handler, even on a frame where the
            // mouse handler has closed the page.
            HandlerByMK();
            HandlerByGamepad();
        }

        private void HandlerByMK()
        {
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool targetChanged, out int newIndex, out bool outOfSelectTargets))
            {
                if (targetChanged)
                {
                    // Hover also moves m_Index, so a later gamepad move starts from the hovered
                    // target.
                    m_Index = newIndex;
                    m_Hightlight.Move(m_SelectTargets[m_Index].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (outOfSelectTargets)
                {
                    // Leaving every target erases only the highlight, and the explanation stays.
                    m_Hightlight.Erase();
                }
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
            {
                // A mouse confirm counts only when the pointer is over one of the targets. That
                // target's index becomes m_Index before Event reads it.
                if (GetObjByMousePointer.Get(m_SelectTargets, out int index))
                {
                    m_Index = index;
                    Event();
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }

        private void HandlerByGamepad()
        {
            //ゲームパッド
            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                // The index wraps around. With three targets, up from 0 gives 2, and down from 2
                // gives 0.
                if (m_Index > 0)
                {
                    m_Index--;
                }
                else
                {
                    m_Index = m_SelectTargets.Length - 1;
                }
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                if (m_Index < m_SelectTargets.Length - 1)
                {
                    m_Index++;
                }
                else
                {
                    m_Index = 0;
                }
            }

            // Syncs the highlight, the explanation and the select sound whenever the observer
            // reports that m_Index differs from what it last saw.
            if (TargetChangeObserver.CheckForGamepad(m_Index, out bool targetChanged))
            {
                if (targetChanged)
                {
                    m_Hightlight.Move(m_SelectTargets[m_Index].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                Event();
            }

            // Cancel is checked in both handlers; here it applies only while the page is still
            // open, so one press closes the page and starts the main menu once.
            if (m_Menu.activeSelf && InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }

        private void Event()
        {
            // Indices 0, 1 and 2 select the three trial scenes in target order.
            if (m_Index == 0)
            {
                SceneName = SceneName.法律事務所1_体験版;
            }
            else if (m_Index == 1)
            {
                SceneName = SceneName.裁判所地下1階;
            }
            else if(m_Index == 2)
            {
                SceneName = SceneName.駅_通常世界;
            }
            SoundManager.instance.PlaySE(SE.決定);
            Close();
            // The difficulty page is started after Close, so its setup runs on a page that has
            // already erased the shared explainer.
            TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_DifficultySelectMenu_ForTrial.instance.Open());
        }

        private void Close()
        {
            m_Hightlight.Erase();
            UiExplainer.instance.Erase();
            m_Menu.SetActive(false);
        }
    }
}
