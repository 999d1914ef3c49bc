/*
 * Runs the title screen's load page. Start writes DataManager's save-data strings into the
 * targets' TextMeshPro labels, and Update drives selection with the shared mouse/keyboard and
 * gamepad flow. Confirming a slot asks DataManager to load that slot's game data. On success the
 * page closes and either opens the difficulty page for a new game or starts a scene load at the
 * stored scene and position. On failure, only an error sound plays and the page stays open.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_LoadMenu
    {
        public static TitleMenu_LoadMenu instance;

        [Header("タイトルメニューのロード画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;

        [Header("選択対象配列")]
        [SerializeField] private GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad selection index. It is kept across closes and is not written by mouse hover.
        /// </summary>
        private int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        private UiGamePadController m_Gamepad = new UiGamePadController(10, 1);

        /// <summary>
        /// Set once a load starts and cleared when the page opens again, so repeated confirms
        /// during the scene load do nothing.
        /// </summary>
        private bool m_Loading = false;

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Label i takes string i. The string array must not be longer than m_SelectTargets, and
        /// any extra targets keep their existing text.
        /// </summary>
        public void Start()
        {
            //セーブデータ表示テキスト
            string[] saveDataStrs = DataManager.GetSaveDataStrArray();

            //セーブデータ表示テキストを適応
            for (int i = 0; i < saveDataStrs.Length; i++) m_SelectTargets[i].GetComponent<TMPro.TextMeshProUGUI>().text = saveDataStrs[i];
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

            // A gamepad confirm may already have closed the page through Event, so the sync and
            // cancel steps wait for the next frame.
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

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
                // The cancel sound plays after the main menu's Open is started. That coroutine
                // does its own setup a frame later.
                SoundManager.instance.PlaySE(SE.キャンセル);
            }
        }

        public System.Collections.IEnumerator Open()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            // Reset on every Open, so a page shown again accepts a confirm again.
            m_Loading = false;
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_データ選択);
            TargetChangeObserver.Initialize(m_Index);
            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.ロード画面);
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
        }

        private void Event(int index)
        {
            // The index is the confirmed target's position in the list, used as the slot to load.
            if (DataManager.Load(DataManager.Data.ゲームデータ, index))
            {
                if (m_Loading)
                    return;

                m_Loading = true;

                SoundManager.instance.PlaySE(SE.決定);
                Close();

                // m_LoadNewGame is read from the data just loaded. A new-game slot goes to
                // difficulty selection, and any other slot resumes at m_CurScene and m_CurPosNum.
                if (GManager.instance.m_GameData.m_LoadNewGame)
                {
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_DifficultySelectMenu_ForTrial.instance.Open());
                }
                else
                {
                    // Started on the controller because this class cannot run coroutines itself.
                    TitleMenuController_ForTrial.instance.StartCoroutine(SceneManager.instance.LoadScene(GManager.instance.m_GameData.m_CurScene, GManager.instance.m_GameData.m_CurPosNum, true, false));
                }
            }
            else
            {
                // A failed load leaves m_Loading and the page untouched.
                SoundManager.instance.PlaySE(SE.システムエラー);
            }
        }
    }
}
