/*
 * Drives the pause menu by forwarding Unity lifecycle calls to five serialized sub-controllers and
 * running only the one that matches the current state. Open and Close toggle enabled. OnEnable
 * sets the mode to the pause screen and the state to the main screen; OnDisable sets the state to
 * closed and the mode back to the game. Sub-controllers move between screens through ChangeState,
 * and use the transition state while an opening coroutine waits a frame.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class PauseMenuController : MonoBehaviour
    {
        public static PauseMenuController instance;

        public enum State
        {
            閉じた状態,
            メイン,
            設定,
            操作説明,
            タイトルに戻るか確認する,
            ゲームを終了するか確認する,
            遷移中
        }

        /// <summary>
        /// In the closed and transition states, Update runs no sub-controller, so no screen handles
        /// input during those states.
        /// </summary>
        [Header("現在の状態")] [SerializeField] private State m_CurState;

        [Header("メイン制御")] [SerializeField] private PauseMenu_Main m_Main;

        [Header("設定")] [SerializeField] private PauseMenu_Setting m_Setting;

        [Header("操作説明")] [SerializeField] private PauseMenu_HowToPlay m_HowToPlay;

        [Header("タイトルに戻る")] [SerializeField] private PauseMenu_ReturnToTitle m_ReturnToTitle;

        [Header("ゲーム終了")] [SerializeField] private PauseMenu_Quit m_Quit;

        private void Awake()
        {
            instance = this;

            // This component calls each sub-controller's lifecycle methods itself, always in the
            // same fixed order.
            m_Main.Awake();
            m_Setting.Awake();
            m_HowToPlay.Awake();
            m_ReturnToTitle.Awake();
            m_Quit.Awake();
        }

        private void OnEnable()
        {
            // モードをポーズ画面に
            ModeManager.SetMode(ModeManager.Mode.ポーズ画面);

            // メイン画面から開く
            ChangeState(State.メイン);

            // The state is set to the main screen before the sub-controllers' OnEnable calls;
            // PauseMenu_HowToPlay, for example, collects its selection targets there.
            m_Main.OnEnable();
            m_Setting.OnEnable();
            m_HowToPlay.OnEnable();
            m_ReturnToTitle.OnEnable();
            m_Quit.OnEnable();
        }

        private void Update()
        {
            switch (m_CurState)
            {
                // メイン
                case State.メイン:
                    m_Main.Update();
                    break;
                // 設定
                case State.設定:
                    m_Setting.Update();
                    break;
                // 操作説明
                case State.操作説明:
                    m_HowToPlay.Update();
                    break;
                // タイトルに戻るか確認するを開い時の処理
                case State.タイトルに戻るか確認する:
                    m_ReturnToTitle.Update();
                    break;
                // ゲームを終了するか確認するを開いた時の処理
                case State.ゲームを終了するか確認する:
                    m_Quit.Update();
                    break;
                // ポーズ画面を開いていない時の処理
                case State.閉じた状態:
                    break;
                // ポーズ画面を開いていない時の処理(ボタンを押して遷移が始まった後、有効になるまでの時間に使用)
                case State.遷移中:
                    break;
            }
        }

        private void OnDisable()
        {
            // The sub-controllers clean up first; then the state becomes closed, the guide is
            // erased and the mode returns to the game.
            m_Main.OnDisable();
            m_Setting.OnDisable();
            m_HowToPlay.OnDisable();
            m_ReturnToTitle.OnDisable();
            m_Quit.OnDisable();

            // ポーズ画面を開いていない時
            ChangeState(State.閉じた状態);

            // 操作説明を消去
            OperationGuideManager.instance.Erase();

            // モードをゲームに
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            enabled = true;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            SoundManager.instance.PlaySE(SE.キャンセル);
            // The cancel sound plays here and not in OnDisable, so only a call to Close makes it.
            enabled = false;
        }

        /// <summary>
        /// 状態を変更
        /// </summary>
        /// <param name="state"> 変更後の状態 </param>
        public void ChangeState(State state)
        {
            m_CurState = state;
        }
    }
}
