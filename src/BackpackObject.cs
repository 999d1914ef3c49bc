/*
 * A pickup that, once taken, adds item slots, sets its flag and hides itself; at scene start it
 * hides at once if the flag is already set.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class BackpackObject : ItemObjectBase
    {
        [Header("入手フラグ")]
        public Flag m_Flag = default;

        void Start()
        {
            if (BitCalculator.FlagCheck(m_Flag))
            {
                this.gameObject.SetActive(false);
            }
        }

        public override bool Get()
        {
            // The check is on the count before adding, so 13 becomes 15, 14 becomes 16 and 15
            // stays.
            if (GManager.instance.m_GameData.m_AvailableItemSlotNum < 15)
            {
                GManager.instance.m_GameData.m_AvailableItemSlotNum += 2;
            }

            BitCalculator.FlagChange(m_Flag);

            AchievementManager.ReleaseItemSlotAchievement();

            GameMessageManager.instance.Display(GameMessage.バックパック入手, true);

            this.gameObject.SetActive(false);

            return true;
        }
    }
}
