/*
 * Changes the skybox tint to m_TargetColor. Start sets it instantly when CheckFlag passes,
 * whatever m_Immediately says. Execute has no flag check and either sets the color instantly or
 * hands m_Speed to the controller for a gradual change.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_SkyboxTint : FlagEventBase
    {
        #region Head - Color

        [Header("変更後の色彩")]
        [SerializeField] private Color m_TargetColor;

        #endregion

        #region Flag - 即時変更

        [Header("即時変更?")]
        [SerializeField] private bool m_Immediately;

        #endregion

        #region Head - 速度

        [Header("徐々に変更させる場合の変更速度")]
        [SerializeField] private float m_Speed = 1f;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                SkyboxController.instance.ChangeTintColorImmediately(m_TargetColor);
            }
        }

        public override void Execute()
        {
            if (!m_Immediately)
            {
                SkyboxController.instance.ChangeTintColor(m_TargetColor, m_Speed);
            }
            else
            {
                SkyboxController.instance.ChangeTintColorImmediately(m_TargetColor);
            }
        }
    }
}
