/*
 * Runs the return-to-title confirmation of the pause menu, using the same input loop as the main
 * page. Open saves the common data, starts the cursor on option 0 and shows the page one frame
 * later. Option 0 starts loading the title scene. Option 1 or cancel hides the page, clears its
 * highlight and reopens the main page.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class PauseMenu_ReturnToTitle
    {
        public static PauseMenu_ReturnToTitle instance;

        [HeaderAttribute("確認画面")]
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
            // Hidden here so the page only appears through Open.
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

            // Common data is written as soon as the page opens, whatever the player then picks.
            DataManager.Save(DataManager.Data.コモンデータ, 0);

            // The cursor and gamepad controller are reset on every opening, so the page always
            // starts on option 0.
            m_Index = 0;
            m_Gamepad = new UiGamePadController(1, 2);

            // After the one-frame wait, m_SelectTargets must already have been filled by OnEnable.
            yield return null;

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            OperationGuideManager.instance.Display(OperationGuide.ポーズ画面_タイトル遷移確認);

            m_Menu.SetActive(true);

            PauseMenuController.instance.ChangeState(PauseMenuController.State.タイトルに戻るか確認する);
        }

        private void Close()
        {
            // Hides and clears this page first. Main.Open then runs up to its yield and sets the
            // transition state before the cancel sound plays.
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            PauseMenuController.instance.StartCoroutine(PauseMenu_Main.instance.Open());
            SoundManager.instance.PlaySE(SE.キャンセル);
        }

        #endregion

        #region Event
        private UiGamePadController m_Gamepad = new UiGamePadController(1, 2);
        /// <summary>
        /// Index 0 goes to the title, 1 returns to the main page, and other values are ignored.
        /// </summary>
        private void Event(int index)
        {
            if (index == 0)
            {
                SoundManager.instance.PlaySE(SE.決定);
                // The scene load runs on PauseMenuController, and this page stays shown while it
                // proceeds.
                PauseMenuController.instance.StartCoroutine(SceneManager.instance.LoadScene(SceneName.タイトル画面, 0, true, false));
                // Leaves the pause controller in the transition state once the load coroutine has
                // run up to its first yield.
                PauseMenuController.instance.ChangeState(PauseMenuController.State.遷移中);
                return;
            }
            if(index == 1)
            {
                Close();
                return;
            }
        }
        #endregion
    }
}
