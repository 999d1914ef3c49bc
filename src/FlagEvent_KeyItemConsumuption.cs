/*
 * Passes the configured item name to ConsumeKeyItem.Consume when Execute runs.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_KeyItemConsumuption : FlagEventBase
    {
        [Header("アイテム名")]
        [SerializeField] private ItemName m_ItemName;

        public override void Execute()
        {
            ConsumeKeyItem.Consume(m_ItemName);
        }
    }
}
