/*
 * Runs the title screen's main menu, the hub that most other title pages return to. Start waits
 * until the TitleMenuController_ForTrial and OperationGuideManager instances exist, then runs
 * InitialOpen. InitialOpen also waits for InputManager.InitialInput before showing the menu.
 * Update uses the shared mouse/keyboard and gamepad selection flow, and Event maps each of ten
 * indices to closing this page and opening another. This page has no cancel handling.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_MainMenu_ForTrial
    {
        public static TitleMenu_MainMenu_ForTrial instance;

        [Header("タイトルメニューのメイン画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;

        [Header("選択対象配列")]
        [SerializeField] private GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad selection index. It is kept across closes, so returning from a sub-page
        /// highlights the entry that was left.
        /// </summary>
        private int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        private readonly UiGamePadController m_Gamepad = new UiGamePadController(10, 1);

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Polls once per frame, because InitialOpen uses both instances right away.
        /// </summary>
        public IEnumerator Start()
        {
            while (TitleMenuController_ForTrial.instance == null || OperationGuideManager.instance == null)
            {
                yield return null;
            }

            yield return InitialOpen();
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            // Hover changes move the highlight and the explanation. Leaving all targets erases
            // them.
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool targetChanged, out int newIndex, out bool outOfSelectTargets))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[newIndex].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[newIndex]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (outOfSelectTargets)
                {
                    m_Highlight.Erase();
                    UiExplainer.instance.Erase();
                }
            }

            if (m_Gamepad.UiEvent(Event, out newIndex, out bool decision))
            {
                m_Index = newIndex;
            }
            // After a gamepad confirm, Event has closed this page and started another, so the
            // highlight sync is skipped.
            if (decision) return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out targetChanged))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        public IEnumerator InitialOpen()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_メイン);

            // The first display is held back until InitialInput returns true. Meanwhile the menu
            // stays inactive and the mode stays 遷移中, while the operation guide is already shown.
            while (!InputManager.instance.InitialInput())
            {
                yield return null;
            }

            // The shared observer is seeded only after the wait, with the index the gamepad sync
            // will compare against.
            TargetChangeObserver.Initialize(m_Index);

            // Only in gamepad mode does the first target get highlighted, explained and announced
            // with the select sound at startup. Otherwise nothing is highlighted until the pointer
            // hovers a target.
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
            {
                m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                SoundManager.instance.PlaySE(SE.選択);
            }

            m_Menu.SetActive(true);
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.メイン画面);
        }

        /// <summary>
        /// Used when returning from another page. Unlike InitialOpen, it does not wait for input,
        /// and it always highlights and explains m_Index without a sound.
        /// </summary>
        public IEnumerator Open()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_メイン);
            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            UiExplainer.instance.Display(m_SelectTargets[m_Index]);
            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.メイン画面);
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
        }

        /// <summary>
        /// Each case closes this page and plays the confirm sound before opening the next page. The
        /// order matters because Close erases the shared UiExplainer, and case 0's page sets it in
        /// the same call. Cases 0 and 4 call Open directly, since those pages do not use
        /// coroutines. The others are started on the controller. Indices outside 0 to 9 do nothing.
        /// </summary>
        private void Event(int index)
        {
            switch (index)
            {
                case 0:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenu_TrialVersionSelectMenu.instance.Open();
                    break;
                case 1:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_LoadMenu.instance.Open());
                    break;
                case 2:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_RecordMenu.instance.Open());
                    break;
                case 3:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(ClearTimeRecordMenu.instance.Open());
                    break;
                case 4:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenu_SettingMenu.instance.Open();
                    break;
                case 5:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_HowToPlayMenu.instance.Open());
                    break;
                case 6:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_GuidelineMenu.instance.Open());
                    break;
                case 7:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_IntroductionMenu.instance.Open());
                    break;
                case 8:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_CreditMenu.instance.Open());
                    break;
                case 9:
                    Close();
                    SoundManager.instance.PlaySE(SE.決定);
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_ExitMenu.instance.Open());
                    break;
            }
        }
    }
}
