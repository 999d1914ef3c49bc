/*
 * Swaps one collider for another by disabling m_Prev and enabling m_Next. This happens on Start
 * when CheckFlag passes and on every Execute, and repeated calls leave the same state.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// コライダーのタイプを変更する
    /// </summary>
    public class FlagEvent_ColliderTypeChange : FlagEventBase
    {
        #region Head - コライダー

        [Header("変更前コライダー")]
        [SerializeField] private Collider m_Prev;

        [Header("変更後コライダー")]
        [SerializeField] private Collider m_Next;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                m_Prev.enabled = false;
                m_Next.enabled = true;
            }
        }

        public override void Execute()
        {
            m_Prev.enabled = false;
            m_Next.enabled = true;
        }
    }
}
