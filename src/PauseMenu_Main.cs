/*
 * Drives the top page of the pause menu. The class is not a MonoBehaviour, so an owner must call
 * its lifecycle methods, and its coroutines run on PauseMenuController. OnEnable gathers the
 * selectable children and starts Open. Open marks the transition, waits a frame, places the
 * highlight, fills the play-time and defeat-count labels and shows the page. Update turns mouse,
 * keyboard and gamepad input into highlight moves and Event calls, and Event hides this page and
 * opens the chosen sub-panel.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class PauseMenu_Main
    {
        /// <summary>
        /// Set in Awake; the sub-panels reach this page through it when they go back.
        /// </summary>
        public static PauseMenu_Main instance;

        [HeaderAttribute("メイン画面")]
        [SerializeField] GameObject m_Menu;

        [HeaderAttribute("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent;

        GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad cursor position. Mouse hover moves the highlight without changing it, and only
        /// OnEnable resets it to 0, so reopening through Open keeps the last gamepad choice.
        /// </summary>
        int m_Index;

        [HeaderAttribute("総プレイ時間表示用テキスト")]
        [SerializeField] TMPro.TextMeshProUGUI m_TotalPlayTimeText;

        [HeaderAttribute("プレイ時間表示用テキスト")]
        [SerializeField] TMPro.TextMeshProUGUI m_PlayTimeText;

        [HeaderAttribute("敵撃破数表示用テキスト")]
        [SerializeField] TMPro.TextMeshProUGUI m_EnemyDefeatCountText;

        [HeaderAttribute("ハイライト")]
        [SerializeField] HighlightController m_Highlight;

        #region M.C.Method

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
            m_Index = 0;


            m_Gamepad = new UiGamePadController(5, 1);
            // Open runs up to its first yield during this call, so the transition state is set
            // before OnEnable returns.
            PauseMenuController.instance.StartCoroutine(Open());
            TargetChangeObserver.Initialize(m_Index);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);
            if(TargetChangeObserver.CheckForMK(m_SelectTargets, out var isHover, out var index, out var isExit))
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
           
             // When decision is set the frame ends here, so the cancel check below only runs on
             // frames where the gamepad reported input.
             var isGamepadMode = m_Gamepad.UiEvent(Event, out index, out var decision);
            // Only the gamepad path writes m_Index; the index from the mouse check above is
            // overwritten by this out argument.
            if(isGamepadMode) m_Index = index;
            if(decision)return;
            
            if(TargetChangeObserver.CheckForGamepad(m_Index, out var isChange))
            {
                if(isChange)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
            

            // Reached only on frames where the gamepad made no decision; the pause-open action
            // closes the menu just as UI cancel does.
            if (InputManager.instance.m_InputAction.Game.OpenPauseMenu.WasPressedThisFrame() ||
                InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                PauseMenuController.instance.Close();
            }
        }

        public void OnDisable()
        {
            m_Menu.SetActive(false);
            m_SelectTargets = null;
            m_Highlight.Erase();
        }


        #endregion

        #region Method

        public IEnumerator Open()
        {
            PauseMenuController.instance.ChangeState(PauseMenuController.State.遷移中);

            // The one-frame wait lets callers that start this coroutine finish their own work,
            // such as hiding their page, before this page is placed and shown.
            yield return null;

            TargetChangeObserver.Initialize(m_Index);
            // m_SelectTargets is filled in OnEnable and nulled in OnDisable, so this needs the
            // page enabled.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            OperationGuideManager.instance.Display(OperationGuide.ポーズ画面_メイン);

            m_TotalPlayTimeText.text = PlayTimeManager.GetTotalPlayTimeStr();
            m_PlayTimeText.text = PlayTimeManager.GetPlayTimeStr();
            m_EnemyDefeatCountText.text = EnemyDefeatCounter.GetEnemyDefeateCountStr();
            m_Menu.SetActive(true);

            PauseMenuController.instance.ChangeState(PauseMenuController.State.メイン);
        }

        #endregion

        #region Event

        private UiGamePadController m_Gamepad = new UiGamePadController(5, 1);
        /// <summary>
        /// Case 0 closes the pause menu with no sound, and case 1 opens settings directly. Cases 2
        /// to 4 start a sub-panel coroutine. Each opening case hides this page after starting the
        /// next one, and other indexes do nothing.
        /// </summary>
        void Event(int index)
        {
            switch (index)
            {
                default:
                    break;
                case 0:
                    PauseMenuController.instance.Close();
                    break;
                case 1:
                    SoundManager.instance.PlaySE(SE.決定);
                    PauseMenu_Setting.instance.Open();
                    m_Menu.SetActive(false);
                    break;
                case 2:
                    SoundManager.instance.PlaySE(SE.決定);
                    PauseMenuController.instance.StartCoroutine(PauseMenu_HowToPlay.instance.Open());
                    m_Menu.SetActive(false);
                    break;
                case 3:
                    SoundManager.instance.PlaySE(SE.決定);
                    PauseMenuController.instance.StartCoroutine(PauseMenu_ReturnToTitle.instance.Open());
                    m_Menu.SetActive(false);
                    break;
                case 4:
                    SoundManager.instance.PlaySE(SE.決定);
                    PauseMenuController.instance.StartCoroutine(PauseMenu_Quit.instance.Open());
                    m_Menu.SetActive(false);
                    break;
            }
        }
        #endregion
    }
}
