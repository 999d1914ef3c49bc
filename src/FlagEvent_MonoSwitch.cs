/*
 * On Execute, sets the enabled state of one behaviour to m_Switch, with no flag check and no Start
 * handling.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_MonoSwitch : FlagEventBase
    {
        [Header("対象")]
        public MonoBehaviour m_Mono;

        [Header("有効/無効")]
        public bool m_Switch;

        public override void Execute()
        {
            m_Mono.enabled = m_Switch;
        }
    }
}
