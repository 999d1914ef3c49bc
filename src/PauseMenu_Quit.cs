/*
 * Runs the quit-confirmation page of the pause menu, using the same input loop as the main page.
 * Open saves the common data and resets the cursor to option 0. One frame later it shows the page
 * and sets the confirm state. Option 0 quits the application, while option 1 or cancel goes back
 * to the main page.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class PauseMenu_Quit
    {
        public static PauseMenu_Quit instance;


        [HeaderAttribute("ゲーム終了確認画面")]
        [SerializeField] GameObject m_Menu;

        [HeaderAttribute("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent;

        GameObject[] m_SelectTargets;
        int m_Index;

        [HeaderAttribute("ハイライト")]
        [SerializeField] HighlightController m_Highlight;

        #region M.C.Method

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // The page starts hidden and only appears through Open.
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
            m_Index = 0;

            m_Gamepad = new UiGamePadController(1, 2);
            TargetChangeObserver.Initialize(m_Index);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out var isHover, out var index, out var isExit))
            {
                if (isHover)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (isExit)
                {
                    m_Highlight.Erase();
                }
            }

            var isGamepadMode = m_Gamepad.UiEvent(Event, out index, out var decision);
            if (isGamepadMode) m_Index = index;
            if (decision) return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out var isChange))
            {
                if (isChange)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // Only UI cancel is checked here; the pause-open action is not checked on this page.
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
            }
        }

        public void OnDisable()
        {
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = null;
            m_Highlight.Erase();
        }
        #endregion

        #region Method

        public IEnumerator Open()
        {
            PauseMenuController.instance.ChangeState(PauseMenuController.State.遷移中);

            // Common data is saved as soon as the page opens, before the player chooses, so it is
            // written even if they go back.
            DataManager.Save(DataManager.Data.コモンデータ, 0);
            
            // Each opening starts on option 0 with a new gamepad controller, unlike the main page,
            // which keeps its cursor.
            m_Index = 0;
            m_Gamepad = new UiGamePadController(1, 2);

            yield return null;

            TargetChangeObserver.Initialize(m_Index);
            // Relies on OnEnable having filled m_SelectTargets.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            OperationGuideManager.instance.Display(OperationGuide.ポーズ画面_ゲーム終了確認);

            m_Menu.SetActive(true);

            PauseMenuController.instance.ChangeState(PauseMenuController.State.ゲームを終了するか確認する);
        }

        private void Close()
        {
            // Main.Open runs up to its yield right here, setting the transition state before this
            // page is hidden.
            PauseMenuController.instance.StartCoroutine(PauseMenu_Main.instance.Open());
            m_Menu.SetActive(false);
            SoundManager.instance.PlaySE(SE.キャンセル);
        }

        #endregion

        #region Event

        private UiGamePadController m_Gamepad = new UiGamePadController(1, 2);
        /// <summary>
        /// Index 0 quits, 1 returns to the main page, and other values do nothing.
        /// </summary>
        private void Event(int index)
        {
            if (index == 0)
            {
                SoundManager.instance.PlaySE(SE.決定);
                // Application.Quit is ignored in the Unity editor, so there only the sound plays.
                Application.Quit();
                return;
            }
            if (index == 1)
            {
                Close();
                return;
            }
        }
        #endregion
    }

}
