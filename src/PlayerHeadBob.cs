/*
 * Sways the camera while the player moves on the ground and adds the landing dip. Each call to
 * UpdateCameraPosition takes out the sway it added last time, builds a new offset from the
 * footstep cycle and PlayerLanding's offset, and writes the camera's local position. It also
 * remembers the position it wrote, so it can tell whether other code moved the camera in between.
 */
using UnityEngine;

namespace ZaldaLia
{
    // 歩行に合わせて頭(カメラ)を揺らす
    [System.Serializable]
    public class PlayerHeadBob
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("左右の揺れ幅")]
        [SerializeField] float m_HorizontalBobRange = 0.04f;

        [Header("上下の揺れ幅")]
        [SerializeField] float m_VerticalBobRange = 0.06f;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        CharacterController m_CharacterController;
        Transform m_CameraObj;
        PlayerLanding m_Landing;
        PlayerFootStep m_FootStep;

        // 前回加えた揺れ
        Vector3 m_Offset;
        // 前回設定したカメラ座標
        Vector3 m_SetPos;

        // 初期化
        public void Initialize(CharacterController characterController, Transform cameraObj, PlayerLanding landing, PlayerFootStep footStep)
        {
            m_CharacterController = characterController;
            m_CameraObj = cameraObj;
            m_Landing = landing;
            m_FootStep = footStep;

            m_Offset = Vector3.zero;
            m_SetPos = m_CameraObj.localPosition;
        }

        // カメラ座標の更新
        public void UpdateCameraPosition()
        {
            // 揺れを除いた位置を求める(屈みなど他の処理でカメラが動かされていればその位置)
            Vector3 basePos = m_CameraObj.localPosition;
            // If the camera is still exactly where this code left it, the last offset is taken out
            // to get back the base. If other code moved it, such as crouching, that new position
            // is used as the base as it is.
            if (basePos == m_SetPos)
            {
                basePos -= m_Offset;
            }

            Vector3 offset = Vector3.zero;

            // 地面を移動中なら歩数の進み具合に合わせて揺らす
            if (m_CharacterController.velocity.sqrMagnitude > 0 && m_CharacterController.isGrounded)
            {
                // 一歩で上下に一往復、二歩で左右に一往復
                float phase = m_FootStep.m_StepCycle / m_FootStep.m_StepInterval * Mathf.PI;
                // Each StepInterval of StepCycle advances the phase by π. Because of the Abs, the
                // vertical sway makes one bump per step, while the sign of sin flips every step,
                // so the sideways sway takes two steps for a full swing.
                offset.x = Mathf.Sin(phase) * m_HorizontalBobRange;
                offset.y = Mathf.Abs(Mathf.Sin(phase)) * m_VerticalBobRange;
            }

            // 着地時の沈み
            offset.y -= m_Landing.Offset();

            m_Offset = offset;
            m_SetPos = basePos + offset;
            m_CameraObj.localPosition = m_SetPos;
        }
    }
}
