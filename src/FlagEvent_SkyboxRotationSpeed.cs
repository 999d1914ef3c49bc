/*
 * Passes m_Speed to SkyboxController.ChangeSpeed, on Start when CheckFlag passes and on every
 * Execute with no check.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_SkyboxRotationSpeed : FlagEventBase
    {
        #region Head - 速度

        [Header("変更後の回転速度")]
        [SerializeField] private float m_Speed = 1f;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                SkyboxController.instance.ChangeSpeed(m_Speed);
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            SkyboxController.instance.ChangeSpeed(m_Speed);
        }
    }
}
