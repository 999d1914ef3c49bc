using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ゲームのモードを管理するクラス
    /// The mode decides who acts: the player only in ゲーム, the menus in their screens. Screens
    /// that stand in front of the game (the in-game menus and loading) stop game time; menus,
    /// fades and events wait in unscaled time for that reason. Events, elevator rides and the
    /// title keep time running, since they move objects, animators and physics.
    /// </summary>
    public class ModeManager : MonoBehaviour
    {
        public static ModeManager instance;

        /// <summary>
        /// モード
        /// </summary>
        public enum Mode
        {
            ゲーム,
            ローディング,
            イベント,
            タイトル画面,
            強化画面,
            売却画面,
            修理画面,
            マップ画面,
            ポーズ画面,
            セーブ画面,
            ステータス画面,
            ショップ選択画面,
            エレベーター移動,
            アイテムボックス画面,
        }

        /// <summary>
        /// 現在のモード
        /// Until the first SetMode the game is starting up, so no game-mode input is taken.
        /// </summary>
        public static Mode m_CurMode = Mode.ローディング;

        /// <summary>
        /// モードを変更したフレーム
        /// </summary>
        private static int m_ChangedFrame = -1;

        private void Awake()
        {
            // The first instance survives scene loads; later copies destroy themselves.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Holds a player that appeared outside ゲーム (a scene starts in ローディング) once its Start
        /// has run; this object lives from the start, so its Update comes before the player's.
        /// </summary>
        private void Update()
        {
            HoldPlayer();
        }

        /// <summary>
        /// Runs after every Update, so a menu that closed on its key this frame is not opened again
        /// by the same press, and a menu opened here first reads input on the next frame.
        /// </summary>
        private void LateUpdate()
        {
            // ゲーム中のみ、メニューを開く
            if (m_CurMode != Mode.ゲーム || m_ChangedFrame == Time.frameCount) return;

            if (InputManager.instance.m_InputAction.Game.OpenStatusMenu.WasPressedThisFrame())
            {
                StatusMenuController.instance.Open();
            }
            else if (InputManager.instance.m_InputAction.Game.OpenPauseMenu.WasPressedThisFrame())
            {
                PauseMenuController.instance.Open();
            }
            else if (InputManager.instance.m_InputAction.Game.OpenMapMenu.WasPressedThisFrame())
            {
                MapMenuController.instance.Open();
            }
        }

        /// <summary>
        /// モードを変更する
        /// </summary>
        public static void SetMode(Mode mode)
        {
            bool wasGame = m_CurMode == Mode.ゲーム;

            m_CurMode = mode;
            m_ChangedFrame = Time.frameCount;

            // ゲームの前に立つ画面では時間を止める
            Time.timeScale = StopsTime(mode) ? 0f : 1f;

            // Entering or leaving play switches the player at once.
            if (wasGame != (mode == Mode.ゲーム))
            {
                HoldPlayer();
            }
        }

        /// <summary>
        /// プレイヤー自身の更新はゲーム中のみ(エレベーターは移動中の処理を自前で行う)
        /// </summary>
        private static void HoldPlayer()
        {
            if (PlayerManager.instance != null)
            {
                PlayerManager.instance.enabled = m_CurMode == Mode.ゲーム;
            }
        }

        /// <summary>
        /// ゲーム内の時間を止めるモードか?
        /// </summary>
        private static bool StopsTime(Mode mode)
        {
            switch (mode)
            {
                case Mode.ローディング:
                case Mode.強化画面:
                case Mode.売却画面:
                case Mode.修理画面:
                case Mode.マップ画面:
                case Mode.ポーズ画面:
                case Mode.セーブ画面:
                case Mode.ステータス画面:
                case Mode.ショップ選択画面:
                case Mode.アイテムボックス画面:
                    return true;

                // ゲーム、イベント、エレベーター移動、タイトル画面
                default:
                    return false;
            }
        }
    }
}
