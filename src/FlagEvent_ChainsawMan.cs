/*
 * When the flag event runs, passes the phase and state picked in the Inspector to
 * ChainsawMan.instance.Event.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_ChainsawMan : FlagEventBase
    {
        [Header("次のフェーズ")]

        [SerializeField] private ChainsawMan.Phase m_NextPhase;

        [Header("次のステート")]

        [SerializeField] private ChainsawMan.State m_NextState;

        public override void Execute()
        {
            ChainsawMan.instance.Event(m_NextPhase, m_NextState);
        }
    }
}
