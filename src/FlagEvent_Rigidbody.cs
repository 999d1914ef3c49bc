/*
 * Launches a list of rigidbodies. Execute makes each one non-kinematic and gives it an impulse of
 * m_Power along m_DirectionObj's forward (Z) axis. When CheckFlag passes at Start, the objects are
 * deactivated instead of launched.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_Rigidbody : FlagEventBase
    {
        #region Head - RbArray

        [Header("リジッドボディ配列")]
        [SerializeField] private Rigidbody[] m_RbArray;

        #endregion

        #region Head - Power

        [Header("パワー")]
        [SerializeField] private int m_Power = 1;

        #endregion

        #region Head - DirectionObj

        [Header("力を加える方向(Z)")]
        [SerializeField] private Transform m_DirectionObj;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                foreach (var item in m_RbArray)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        public override void Execute()
        {
            foreach (var item in m_RbArray)
            {
                item.isKinematic = false;
                // An impulse changes velocity by force divided by mass in one step, so lighter
                // bodies fly faster for the same m_Power.
                item.AddForce(m_DirectionObj.forward * m_Power, ForceMode.Impulse);
            }
        }
    }
}
