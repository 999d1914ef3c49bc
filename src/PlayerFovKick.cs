/*
 * Widens the camera's view while the player runs and eases it back when they stop. Initialize
 * stores the camera's angle at that moment as the base; StateChange changes the target angle only
 * when running starts or ends, and FovKick moves the camera toward that target on each call.
 * Initialize must run before the other two, because they use the camera and controller it stores.
 */
using UnityEngine;

namespace ZaldaLia
{
    // 走っている間は視野を広げ、止めたら戻す
    [System.Serializable]
    public class PlayerFovKick
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("走行時に広げる視野角")]
        [SerializeField] float m_FovIncrease = 8f;

        /// <summary>
        /// With the defaults, the view widens by 8 degrees at 30 degrees per second, so the change
        /// takes about 0.27 seconds.
        /// </summary>
        [Header("視野角の変化速度(度/秒)")]
        [SerializeField] float m_FovSpeed = 30f;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        Camera m_Camera;
        CharacterController m_CharacterController;
        PlayerMove m_Move;

        // 元の視野角
        float m_OriginalFov;
        // 目標の視野角
        float m_TargetFov;
        // 走っているか
        bool m_Running;

        // 初期化
        public void Initialize(Camera camera, CharacterController characterController, PlayerMove move)
        {
            m_Camera = camera;
            m_CharacterController = characterController;
            m_Move = move;

            m_OriginalFov = m_Camera.fieldOfView;
            m_TargetFov = m_OriginalFov;
            m_Running = false;
        }

        // 視野角を目標に近づける
        public void FovKick()
        {
            // MoveTowards never overshoots the target, and with a time scale of 0 the step is 0,
            // so the view does not change while game time is stopped.
            m_Camera.fieldOfView = Mathf.MoveTowards(m_Camera.fieldOfView, m_TargetFov, m_FovSpeed * Time.deltaTime);
        }

        // 走り出し/走り終わりで目標の視野角を切り替える
        public void StateChange()
        {
            // Running needs both the 走る mode and real motion, so the 走る mode on a controller that
            // is not moving keeps the base angle.
            bool running = PlayerMove.m_CurMode == PlayerMove.MoveMode.走る && m_CharacterController.velocity.sqrMagnitude > 0;

            // 状態が変わっていなければ何もしない
            if (running == m_Running)
            {
                return;
            }
            m_Running = running;

            // 走り出したら広げる、走り終わったら戻す
            m_TargetFov = m_Running ? m_OriginalFov + m_FovIncrease : m_OriginalFov;
        }
    }
}
