using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// 入力マネージャー
    /// Holds the input actions and the input mode, which follows the device of the latest input.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        /// <summary>
        /// インスタンス保持用静的変数
        /// </summary>
        public static InputManager instance;

        // 入力モード
        public enum InputMode
        {
            マウスとキーボード,
            ゲームパッド
        }

        // 入力アクション（Awakeで生成）
        public WelleRixAction m_InputAction;

        [Header("現在の入力モード")]
        public InputMode m_CurInputMode;

        [Header("マウスポインターの画面座標")]
        public Vector2 m_MousePos;

        [Header("UIの移動入力")]
        public Vector2 m_UiMove;

        // 最初の入力があったか
        private bool m_InitialInput;

        // Awakeメソッド
        private void Awake()
        {
            // Only the first instance survives across scene loads, so the mode chosen by the
            // first input is kept.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                m_InputAction = new WelleRixAction();
                m_InputAction.Enable();

                // 入力のたびにデバイスを調べる
                InputSystem.onActionChange += OnActionChange;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            InputSystem.onActionChange -= OnActionChange;
        }

        private void Update()
        {
            // ポインターの位置
            m_MousePos = m_InputAction.UI.MOUSEPOS.ReadValue<Vector2>();

            // Right and up are positive; with the stick each direction gives its deflection.
            m_UiMove = new Vector2(m_InputAction.UI.RIGHT.ReadValue<float>() - m_InputAction.UI.LEFT.ReadValue<float>(),
                                   m_InputAction.UI.UP.ReadValue<float>() - m_InputAction.UI.DOWN.ReadValue<float>());
        }

        // 入力されたデバイスに入力モードを切り替える
        private void OnActionChange(object obj, InputActionChange change)
        {
            if (change != InputActionChange.ActionPerformed) return;

            InputDevice device = ((InputAction)obj).activeControl.device;
            m_CurInputMode = device is Gamepad ? InputMode.ゲームパッド : InputMode.マウスとキーボード;

            m_InitialInput = true;
        }

        /// <summary>
        /// 最初の入力で入力モードが決まったか
        /// </summary>
        public bool InitialInput()
        {
            return m_InitialInput;
        }
    }
}
