/*
 * Passes m_Reverse to SkyboxController.Reverse, on Start when CheckFlag passes and on every
 * Execute with no check.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_SkyboxReverseRotation : FlagEventBase
    {
        #region Head - 反転/非反転

        [Header("回転方向を反転させるか?")]
        [SerializeField] private bool m_Reverse;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                SkyboxController.instance.Reverse(m_Reverse);
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            SkyboxController.instance.Reverse(m_Reverse);
        }
    }
}
