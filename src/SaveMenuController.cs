/*
 * Owns the save screen as a MonoBehaviour whose enabled flag drives it. Open stores the position
 * index and enables the component. OnEnable sets the save mode, selects the slot state and shows
 * the menu, and OnDisable reverses all of it and restores game mode. Update forwards each frame to
 * the slot-select or confirm panel according to m_CurState, which those panels change.
 */
using UnityEngine;

namespace ZaldaLia
{

    public class SaveMenuController : MonoBehaviour
    {
        public static SaveMenuController instance;

        /// <summary>
        /// Static so SaveMenu_Confirm can read it when saving; it becomes the saved game's
        /// m_CurPosNum.
        /// </summary>
        public static int m_InitPosIndex;

        [HeaderAttribute("メイン画面")]
        [SerializeField] GameObject m_Menu;

        [HeaderAttribute("セーブスロット選択")]
        [SerializeField] SaveMenu_Select m_Select;

        [HeaderAttribute("確認")]
        [SerializeField] SaveMenu_Confirm m_Confirm;

        [HeaderAttribute("現在の状態")]
        [SerializeField] State m_CurState;

        #region M.C.Method

        private void Awake()
        {
            instance = this;
            m_Select.Awake();
            m_Confirm.Awake();
        }
        private void OnEnable()
        {
            ModeManager.SetMode(ModeManager.Mode.セーブ画面);

            ChangeState(State.セーブスロット選択);

            m_Select.OnEnable();
            m_Confirm.OnEnable();

            OperationGuideManager.instance.Display(OperationGuide.セーブ画面_メイン);

            m_Menu.SetActive(true);
        }

        private void Update()
        {
            if (m_CurState == State.セーブスロット選択)
            {
                m_Select.Update();
            }
            else
            {
                m_Confirm.Update();
            }
        }

        private void OnDisable()
        {
            ChangeState(State.閉じた状態);

            m_Select.OnDisable();
            m_Confirm.OnDisable();

            OperationGuideManager.instance.Erase();

            m_Menu.SetActive(false);

            ModeManager.SetMode(ModeManager.Mode.ゲーム);
        }

        #endregion

        #region Method

        public void Open(int initPosIndex)
        {
            m_InitPosIndex = initPosIndex;
            // Setting enabled runs OnEnable only if the component was disabled, so calling Open
            // while the screen is open just updates the index.
            enabled = true;
        }

        public void Close()
        {
            enabled = false;
        }

        public void ChangeState(State state)
        {
            m_CurState = state;
        }

        #endregion


        public enum State
        {
            閉じた状態,
            セーブスロット選択,
            確認,
        }
    }
}
