/*
 * Plays one named Animator state: on Start when CheckFlag passes, and on every Execute.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグがtrueの場合、アニメーションを再生する
    /// </summary>
    public class FlagEvent_Animation : FlagEventBase
    {
        #region Head - Animator / StateName

        [Header("アニメーター")]
        [SerializeField] private Animator m_Anim;

        [Header("ステート名")]
        [SerializeField] private string m_StateName;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                m_Anim.Play(m_StateName);
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            // Execute does no flag check of its own; whether it runs is left to the caller.
            m_Anim.Play(m_StateName);
        }
    }
}
