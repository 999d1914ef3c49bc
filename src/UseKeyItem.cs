/*
 * Lets a key item be used here when every required flag is set and the item matches m_ItemName,
 * then sets the flag, consumes the item and runs the follow-up actions.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class UseKeyItem : MonoBehaviour
    {
        [Header("アイテム名")]
        public ItemName m_ItemName;
        [Header("要求フラグ")]
        public Flag[] m_RequiaredFlags;
        [Header("フラグ")]
        public Flag m_Flag;
        [Header("フラグ変更(複数のフラグから一つのフラグを変更する場合に使用する)")]
        public FlagChange m_FlagChange;

        [Header("フラグイベント")]
        [SerializeField] private FlagEventBase[] m_Events = default;

        public bool Use(ItemName itemName)
        {
            // Required flags are checked before the item, so with a flag missing any item is
            // refused; an empty array requires nothing.
            for (int i = 0; i < m_RequiaredFlags.Length; i++)
            {
                if (BitCalculator.FlagCheck(m_RequiaredFlags[i]) == false)
                {
                    return false;
                }
            }

            if (itemName == m_ItemName)
            {
                BitCalculator.FlagChange(m_Flag);
                ConsumeKeyItem.Consume(itemName);
                // m_FlagChange is optional and skipped when unassigned.
                if (m_FlagChange != null) m_FlagChange.Execute();
                for (int i = 0; i < m_Events.Length; i++)
                {
                    m_Events[i].Execute();
                }
                return true;
            }
            return false;
        }
    }
}
