/*
 * Moves the player with a CharacterController. Input reading, the move mode and the speed are
 * static and shared, and PlayerFovKick reads m_CurMode. The instance's Move overloads turn the
 * input into motion relative to the player's facing. ChangeMode must follow Input to pick the mode
 * from the current input, and Move uses the speed chosen then. Move scales by Time.fixedDeltaTime,
 * so its distances assume one call per physics step.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーの移動処理
    [System.Serializable]
    public class PlayerMove
    {
        // 移動状態
        public enum MoveMode
        {
            通常,     // 立ち止まっている
            歩く,     // 歩いている(敵に足音が聞こえる)
            弱歩き,   // 出血中の歩き(走れない)
            走る,     // 走っている
            屈む,     // 屈んでいる(止まっていても屈み状態)
        }

        // 現在の移動状態
        public static MoveMode m_CurMode = MoveMode.通常;

        // 移動入力(x = 左右, y = 前後)
        public static Vector2 m_Input;

        // 現在の移動速度
        public static float m_Speed = m_WalkSpeed;

        // 走る入力
        static bool m_RunInput;

        // 屈んでいるか
        static bool m_Crouching;

        // 移動ベクトル(yは落下速度)
        static Vector3 m_MoveDir;

        // 移動速度(秒速：歩きは走る敵より遅く、走れば振り切れる)
        const float m_WalkSpeed = 2.0f;
        const float m_WeakWalkSpeed = 1.2f;
        const float m_RunSpeed = 4.0f;
        const float m_CrouchSpeed = 1.0f;

        // 接地中に地面へ押し付ける力(坂を下る時に浮かないように)
        const float m_StickToGroundForce = 10f;
        // 重力倍率
        const float m_GravityMultiplier = 2f;

        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("キャラクターコントローラー")]
        [SerializeField] CharacterController m_CharacterController = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // 初期化
        public static void Init()
        {
            m_Input = Vector2.zero;
            m_RunInput = false;
            m_Crouching = false;
            m_MoveDir = Vector3.zero;
            m_CurMode = MoveMode.通常;
            m_Speed = m_WalkSpeed;
        }

        // 入力取得
        public static void Input()
        {
            m_Input = InputManager.instance.m_InputAction.Game.Move.ReadValue<Vector2>();
            m_RunInput = InputManager.instance.m_InputAction.Game.Run.IsPressed();

            // 斜め入力で速くならないように
            if (m_Input.sqrMagnitude > 1)
            {
                // A diagonal of (1,1) has length 1.41 and becomes (0.71,0.71), so diagonal
                // movement stays at the normal speed. Partial stick tilts below length 1 are kept,
                // which gives slower movement.
                m_Input = m_Input.normalized;
            }
        }

        // 移動状態の切替
        public static void ChangeMode()
        {
            // 屈んでいる間は止まっていても屈み状態
            if (m_Crouching)
            {
                // The order of these branches sets the priority. Crouching wins over everything,
                // and bleeding wins over running, so a bleeding player holding run gets 弱歩き at
                // 1.2.
                SetMode(MoveMode.屈む, m_CrouchSpeed);
            }
            // 入力がなければ立ち止まっている
            else if (m_Input.sqrMagnitude == 0)
            {
                SetMode(MoveMode.通常, m_WalkSpeed);
            }
            // 出血中は走れない
            else if (GManager.instance.m_GameData.m_Bleed)
            {
                SetMode(MoveMode.弱歩き, m_WeakWalkSpeed);
            }
            // 走る
            else if (m_RunInput)
            {
                SetMode(MoveMode.走る, m_RunSpeed);
            }
            // 歩く
            else
            {
                SetMode(MoveMode.歩く, m_WalkSpeed);
            }
        }

        // 移動ベクトルのy座標を初期化
        public static void SetMoveDirY_Zero()
        {
            m_MoveDir.y = 0;
        }

        // 屈む
        public static void Crouch()
        {
            m_Crouching = true;
            SetMode(MoveMode.屈む, m_CrouchSpeed);
        }

        // 立ち上がる
        public static void StandUp()
        {
            m_Crouching = false;
            SetMode(MoveMode.通常, m_WalkSpeed);
        }

        // 強制的に歩かせる(出血時)
        public static void Walk()
        {
            // 屈んでいれば屈んだまま
            if (m_Crouching)
            {
                return;
            }
            SetMode(MoveMode.弱歩き, m_WeakWalkSpeed);
        }

        static void SetMode(MoveMode mode, float speed)
        {
            m_CurMode = mode;
            m_Speed = speed;
        }

        // 移動(重力あり)
        public void Move()
        {
            SetHorizontalMoveDir();

            // 接地中は地面に押し付ける
            if (m_CharacterController.isGrounded)
            {
                // While grounded, any built-up fall speed is replaced by a constant downward push.
                // Falling speed therefore stops growing on the ground, and the controller stays
                // pressed onto slopes going down.
                m_MoveDir.y = -m_StickToGroundForce;
            }
            // 空中なら落下
            else
            {
                // Fall speed builds up only while in the air. With a gravity of -9.81 and the
                // multiplier of 2, it grows by about 19.6 per second.
                m_MoveDir += Physics.gravity * m_GravityMultiplier * Time.fixedDeltaTime;
            }

            // m_MoveDir is a velocity, so it is scaled by the fixed step to get this step's
            // distance.
            m_CharacterController.Move(m_MoveDir * Time.fixedDeltaTime);
        }

        // 移動(エレベーター内：カゴに対する高さを保つ)
        public void Move(float playerHeight)
        {
            SetHorizontalMoveDir();

            // カゴと一緒に運ばれるので落下させない
            m_MoveDir.y = 0;

            m_CharacterController.Move(m_MoveDir * Time.fixedDeltaTime);

            // カゴ内の高さに合わせる
            Transform player = m_CharacterController.transform;
            Vector3 pos = player.localPosition;
            pos.y = playerHeight;
            player.localPosition = pos;
        }

        // 向いている方向を基準に水平方向の移動ベクトルを設定
        void SetHorizontalMoveDir()
        {
            Transform player = m_CharacterController.transform;
            // Projecting onto the flat plane and normalizing keeps the speed unchanged even if the
            // player object is tilted.
            Vector3 forward = Vector3.ProjectOnPlane(player.forward, Vector3.up).normalized;
            Vector3 right = Vector3.ProjectOnPlane(player.right, Vector3.up).normalized;
            Vector3 desiredMove = forward * m_Input.y + right * m_Input.x;

            // Example: an input of (0,1) while running gives 4 units per second forward. The y
            // value is left as it is, so fall speed carries over.
            m_MoveDir.x = desiredMove.x * m_Speed;
            m_MoveDir.z = desiredMove.z * m_Speed;
        }
    }
}
