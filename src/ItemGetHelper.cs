/*
 * Places a quantity of an item into the possession array in GManager.instance.m_GameData, and can
 * also dry-run the same placement. Items whose stack limit is above 1 first top up slots already
 * holding that item, and whatever is left goes into empty slots within the unlocked slot count.
 * The Virtual methods repeat that arithmetic but only count, writing nothing. The stack limit
 * comes from ItemInformation.GetMaxNumOfStorage, and the class of a new slot object comes from
 * this helper's own GetItemType.
 */
namespace ZaldaLia
{
    public class ItemGetHelper
    {
        /// <summary>
        /// Chooses which slot data class Register creates; it is separate from the ItemType
        /// returned by ItemInformation.GetItemType.
        /// </summary>
        private enum ItemType
        {
            通常,
            銃器,
            消耗品
        }

        /// <summary>
        /// Returns true only when all of curNum fitted, with remainingNum then 0; otherwise
        /// remainingNum holds what did not fit, and slots filled before running out stay filled.
        /// Example: handgun ammo (limit 50), one slot at 40 and curNum 25: 10 tops that slot up to
        /// 50, the other 15 go into the first empty slot, and the result is true.
        /// </summary>
        public static bool ItemGet(ItemName itemName, int curNum, out int remainingNum)
        {
            remainingNum = curNum;

            int max = ItemInformation.GetMaxNumOfStorage(itemName);
            // Items with a limit of 1 never share a slot, so they skip the top-up pass.
            if (max != 1)
            {
                if (PutInSameItemSlot(itemName, max, remainingNum, out remainingNum))
                {
                    return true;
                }
            }

            // Gets whatever the top-up pass left, or the full amount for single-slot items.
            return PutInEmptyItemSlot(itemName, max, remainingNum, out remainingNum);
        }

        /// <summary>
        /// Walks the whole possession array, not just the unlocked slots, and tops up each matching
        /// slot that is below max. It returns true as soon as nothing remains.
        /// </summary>
        private static bool PutInSameItemSlot(ItemName itemName, int max, int curNum, out int remainingNum)
        {
            remainingNum = curNum;

            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                var item = GManager.instance.m_GameData.m_ItemsInPossession[i];
                if (item.m_ItemName == itemName)
                {
                    if (item.m_Number < max)
                    {
                        int diff = max - item.m_Number;
                        // diff is the room left in this slot: the rest goes in whole if it fits,
                        // otherwise the slot is filled up to max.
                        if (diff >= remainingNum)
                        {
                            item.Get(remainingNum);
                            remainingNum = 0;
                        }
                        else
                        {
                            item.Get(diff);
                            remainingNum -= diff;
                        }

                        if (remainingNum <= 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes empty slots in index order, up to m_AvailableItemSlotNum, and puts at most max
        /// into each. A slot whose item name is 0 counts as empty. Example: 130 rounds of limit 50
        /// use three empty slots, holding 50, 50 and 30.
        /// </summary>
        private static bool PutInEmptyItemSlot(ItemName itemName, int max, int curNum, out int remainingNum)
        {
            remainingNum = curNum;

            var itemType = GetItemType(itemName);

            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == 0)
                {
                    if (max >= remainingNum)
                    {
                        Register(itemType, i, itemName, remainingNum);
                        remainingNum = 0;
                    }
                    else
                    {
                        Register(itemType, i, itemName, max);
                        remainingNum -= max;
                    }

                    if (remainingNum <= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes a new slot object whose class follows itemType; a value matching none of the
        /// three branches writes nothing.
        /// </summary>
        private static void Register(ItemType itemType, int index, ItemName itemName, int num)
        {
            if (itemType == ItemType.通常)
            {
                GManager.instance.m_GameData.m_ItemsInPossession[index] = new ItemVariableData(itemName, num);
            }
            else if (itemType == ItemType.銃器)
            {
                GManager.instance.m_GameData.m_ItemsInPossession[index] = new GunItemVariableData(itemName, num);
            }
            else if (itemType == ItemType.消耗品)
            {
                GManager.instance.m_GameData.m_ItemsInPossession[index] = new ConsumableItemVariableData(itemName, num);
            }
        }

        /// <summary>
        /// Dry run of ItemGet. It uses the same two passes and stack limits but only counts, so it
        /// reports whether num would fit without touching the possession array.
        /// </summary>
        public static bool CheckAllStored(ItemName itemName, int num)
        {
            int max = ItemInformation.GetMaxNumOfStorage(itemName);

            int remainingNum = num;
            if (max != 1)
            {
                if (VirtualPutInSameItemSlot(itemName, max, num, out remainingNum))
                {
                    return true;
                }
            }

            // The leftover count is not used; only whether everything fitted matters here.
            if (VirtualPutInEmptyItemSlot(max, remainingNum, out int lastRemainingNum))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same loop as PutInSameItemSlot without the writes, so the room it counts matches what
        /// the real pass would fill.
        /// </summary>
        private static bool VirtualPutInSameItemSlot(ItemName itemName, int max, int curNum, out int remainingNum)
        {
            remainingNum = curNum;

            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                var item = GManager.instance.m_GameData.m_ItemsInPossession[i];
                if (item.m_ItemName == itemName)
                {
                    if (item.m_Number < max)
                    {
                        int diff = max - item.m_Number;
                        if (diff >= remainingNum)
                        {
                            remainingNum = 0;
                        }
                        else
                        {
                            remainingNum -= diff;
                        }

                        if (remainingNum <= 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same as PutInEmptyItemSlot without Register. It takes no item name because an empty slot
        /// accepts any item.
        /// </summary>
        private static bool VirtualPutInEmptyItemSlot(int max, int curNum, out int remainingNum)
        {
            remainingNum = curNum;

            for (int i = 0; i < GManager.instance.m_GameData.m_AvailableItemSlotNum; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == 0)
                {
                    if (max >= remainingNum)
                    {
                        remainingNum = 0;
                    }
                    else
                    {
                        remainingNum -= max;
                    }

                    if (remainingNum <= 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The five guns get the gun slot class, and the four melee weapons and three armours get
        /// the consumable class. Anything else, grenades and ammo included, gets the plain class.
        /// </summary>
        private static ItemType GetItemType(ItemName itemName)
        {
            if (itemName == ItemName.ハンドガン || itemName == ItemName.ショットガン || itemName == ItemName.サブマシンガン || itemName == ItemName.ライフル || itemName == ItemName.マグナム)
            {
                return ItemType.銃器;
            }
            else if (itemName == ItemName.傘 || itemName == ItemName.サバイバルナイフ || itemName == ItemName.鉄パイプ || itemName == ItemName.刀剣 || itemName == ItemName.ボロボロアーマー || itemName == ItemName.普通のアーマー || itemName == ItemName.ピカピカアーマー)
            {
                return ItemType.消耗品;
            }

            return ItemType.通常;
        }
    }
}
