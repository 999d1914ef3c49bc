/*
 * Turns the body left and right and the camera up and down from look input. It adds a pitch limit,
 * a timed 180-degree quick turn, and a forced reset to a given heading. The pitch is kept in
 * m_Pitch in the -80 to 80 range instead of being read back from the camera's 0 to 360 Euler angle
 * each frame, so the clamp works on signed values. Initialize must run first, to fetch the camera
 * and set m_Pitch.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーの視線制御(体は左右、カメラは上下に回転)
    [System.Serializable]
    public class PlayerLook
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("プレイヤーオブジェクト")]
        [SerializeField] Transform m_PlayerObj = default;

        [Header("見上げる角度の上限")]
        [SerializeField] float m_MinimumX = -80f;

        [Header("見下ろす角度の上限")]
        [SerializeField] float m_MaximumX = 80f;

        [Header("ゲームパッドの回転速度(度/秒)")]
        [SerializeField] float m_GamepadRotationSpeed = 180f;

        [Header("後ろ振り向きの回転速度(度/秒)")]
        [SerializeField] float m_QuickTurnSpeed = 720f;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // カメラ
        Transform m_CameraObj;

        // カメラの上下角度
        float m_Pitch;

        // 後ろ振り向きの残り角度
        float m_QuickTurnRemaining;

        // 後ろ振り向き中か
        public bool OnQuickTurn { get; private set; }

        // 初期化(現在の向きを視線の基準にする)
        public void Initialize()
        {
            m_CameraObj = PlayerManager.m_Camera.transform;

            // Example: a local x angle of 350 becomes -10 after normalizing, which is inside the
            // limits, so the camera keeps looking 10 degrees up.
            m_Pitch = Mathf.Clamp(NormalizeAngle(m_CameraObj.localEulerAngles.x), m_MinimumX, m_MaximumX);
            m_CameraObj.localRotation = Quaternion.Euler(m_Pitch, 0f, 0f);

            m_QuickTurnRemaining = 0f;
            OnQuickTurn = false;
        }

        // 視線の回転
        public void LookRotation()
        {
            Vector2 look = InputManager.instance.m_InputAction.Game.Look.ReadValue<Vector2>();

            // マウスは移動量そのまま、ゲームパッドは傾きを秒速として感度を掛ける
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                look *= GManager.instance.m_SettingData.m_MouseSensitivity;
            }
            else
            {
                // A stick reports a tilt, not a distance, so it is treated as a rate. At full tilt
                // with sensitivity 1 it turns 180 degrees per second, scaled by frame time. Mouse
                // deltas are already per frame, so they are not scaled by frame time.
                look *= GManager.instance.m_SettingData.m_GamepadSensitivity * m_GamepadRotationSpeed * Time.deltaTime;
            }

            // 体を左右に回転
            m_PlayerObj.rotation *= Quaternion.Euler(0f, look.x, 0f);

            // カメラを上下に回転(角度制限あり)
            m_Pitch = Mathf.Clamp(m_Pitch - look.y, m_MinimumX, m_MaximumX);
            // Subtracting look.y means pushing up lowers the pitch, and a negative x rotation
            // tilts the camera upward.
            m_CameraObj.localRotation = Quaternion.Euler(m_Pitch, 0f, 0f);
        }

        // 後ろ振り向き
        public void QuickTurn()
        {
            // 振り向き開始
            if (!OnQuickTurn && InputManager.instance.m_InputAction.Game.QuickTurn.WasPressedThisFrame())
            {
                m_QuickTurnRemaining = 180f;
                OnQuickTurn = true;
            }

            if (!OnQuickTurn)
            {
                return;
            }

            // 振り向き中
            float angle = Mathf.Min(m_QuickTurnSpeed * Time.deltaTime, m_QuickTurnRemaining);
            // Each frame turns by at most 720 degrees per second times the frame time, and never
            // more than the angle left. At 60 fps that is 12 degrees a frame, so the turn ends
            // after 15 frames at exactly 180 degrees.
            m_PlayerObj.rotation *= Quaternion.Euler(0f, angle, 0f);
            m_QuickTurnRemaining -= angle;

            // 振り向き完了
            if (m_QuickTurnRemaining <= 0f)
            {
                OnQuickTurn = false;
            }
        }

        // 指定の向きに強制的に合わせる
        public void ForceUpdate(Transform t)
        {
            // 体は指定の向きの左右だけ、カメラは水平に戻す
            m_PlayerObj.rotation = Quaternion.Euler(0f, t.eulerAngles.y, 0f);
            m_Pitch = 0f;
            m_CameraObj.localRotation = Quaternion.identity;

            // 振り向き中なら中断
            m_QuickTurnRemaining = 0f;
            OnQuickTurn = false;
        }

        // 角度を-180～180に変換
        static float NormalizeAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            if (angle < -180f) angle += 360f;
            return angle;
        }
    }
}
