/*
 * Enables or disables one collider according to m_Mode: the first mode turns it on and the second
 * turns it off. Start does this only when CheckFlag passes, and otherwise leaves the collider as
 * it is in the scene. Execute does it with no check.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグを満たした場合、コライダーのオン/オフを切り替える
    /// </summary>
    public class FlagEvent_Collider : FlagEventBase
    {
        #region Head - コライダー

        [Header("コライダー")]
        [SerializeField] private Collider m_Collider;

        #endregion

        #region Head - モード

        /// <summary>
        /// コライダーのオン/オフの設定モード
        /// </summary>
        private enum Mode
        {
            フラグを満たした場合にコライダーをオンにする,
            フラグを満たした場合にコライダーをオフにする,
        }

        [Header("モード")]
        [SerializeField] private Mode m_Mode;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                if (m_Mode == Mode.フラグを満たした場合にコライダーをオンにする)
                {
                    m_Collider.enabled = true;
                }
                else
                {
                    m_Collider.enabled = false;
                }
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            // The change is one-way, so running Execute again has no further effect.
            if (m_Mode == Mode.フラグを満たした場合にコライダーをオンにする)
            {
                m_Collider.enabled = true;
            }
            else
            {
                m_Collider.enabled = false;
            }
        }
    }
}
