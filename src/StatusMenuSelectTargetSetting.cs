/*
 * Decides which of the eight action-menu entries are shown for a possessed item. The entries are
 * the children of a parent Transform, in SelectTarget order. The choice depends on the item's
 * ItemType and on whether the item is the current weapon or protector in
 * GManager.instance.m_GameData. GetActiveList returns the child indices to show, and Activate
 * applies that list by switching each child on or off. AllSetting takes a separate route: through
 * SettingType1 to SettingType4 it touches only entries 0, 1, 2 and 6, and it reports the entries
 * it hid in ngIndex. Both routes read equipment state at call time, so their results change once
 * an item is equipped or removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    public class StatusMenuSelectTargetSetting
    {
        /// <summary>
        /// Values double as child indices under the parent Transform. Setting casts a member to int
        /// and passes it to GetChild, so the children must follow this order from 0 to 7.
        /// </summary>
        private enum SelectTarget
        {
            使用 = 0,
            装備 = 1,
            装備解除 = 2,
            調べる = 3,
            合成 = 4,
            置換 = 5,
            ショートカット登録 = 6,
            キャンセル = 7
        }

        /// <summary>
        /// Builds a new list of child indices to show for the item's ItemType. An equippable item
        /// gets 1 (装備) while it is not the current weapon or protector for its type, and 2 (装備解除)
        /// once it is. Example: a 武器 that is not m_CurWeapon gives {1, 3, 5, 6, 7}, and the same
        /// weapon after equipping gives {2, 3, 5, 6, 7}. A type with no case returns null.
        /// </summary>
        public static List<int> GetActiveList(ItemVariableData itemData)
        {
            ItemType type = ItemInformation.GetItemType(itemData.m_ItemName);

            switch (type)
            {
                case ItemType.武器:
                {
                    if (GManager.instance.m_GameData.m_CurWeapon != itemData)
                        return new List<int>() { 1, 3, 5, 6, 7 };
                    else
                        return new List<int>() { 2, 3, 5, 6, 7 };
                }

                case ItemType.弾薬:
                    return new List<int>() { 3, 4, 5, 7 };

                case ItemType.HP回復:
                    return new List<int>() { 0, 3, 4, 5, 7 };

                case ItemType.HP増強:
                    return new List<int>() { 0, 3, 4, 5, 7 };

                case ItemType.状態回復:
                    return new List<int>() { 0, 3, 4, 5, 7 };

                case ItemType.キー:
                    return new List<int>() { 0, 3, 4, 5, 7 };

                case ItemType.防具:
                {
                    // 防具 is compared only with m_CurProtector1, and ガスマスク below only with
                    // m_CurProtector2. These are the same fields the equip and unequip actions in
                    // StatusMenu_ActionSelect write.
                    if (GManager.instance.m_GameData.m_CurProtector1 != itemData)
                        return new List<int>() { 1, 3, 5, 7 };
                    else
                        return new List<int>() { 2, 3, 5, 7 };
                }

                case ItemType.ガスマスク:
                {
                    if (GManager.instance.m_GameData.m_CurProtector2 != itemData)
                        return new List<int>() { 1, 3, 5, 7 };
                    else
                        return new List<int>() { 2, 3, 5, 7 };
                }

                case ItemType.換金:
                    return new List<int>() { 0, 3, 4, 5, 7 };
            }

            return null;
        }

        /// <summary>
        /// Linear membership test of targetIndex in activeList; an empty list gives false.
        /// </summary>
        static bool Check(int targetIndex, List<int> activeList)
        {
            for (int i = 0; i < activeList.Count; i++)
            {
                if (targetIndex == activeList[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Visits each child of parent by position and shows it only if that position is in
        /// activeList. Example with eight children and the 弾薬 list {3, 4, 5, 7}: children 3, 4, 5
        /// and 7 are shown, and 0, 1, 2 and 6 are hidden. A child whose position is not listed is
        /// hidden.
        /// </summary>
        public static void Activate(Transform parent, List<int> activeList)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject obj = parent.GetChild(i).gameObject;

                if (!Check(i, activeList))
                {
                    obj.SetActive(false);
                    continue;
                }

                obj.SetActive(true);
            }
        }

        /// <summary>
        /// ngIndex starts as an empty array. A type with no case therefore leaves every child
        /// untouched and reports nothing hidden. Each case forwards to a SettingType method that
        /// overwrites ngIndex.
        /// </summary>
        public static void AllSetting(ItemVariableData itemData, Transform parent, out int[] ngIndex)
        {
            ngIndex = new int[0];

            ItemType type = ItemInformation.GetItemType(itemData.m_ItemName);

            switch (type)
            {
                case ItemType.武器:
                {
                    SettingType1(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.弾薬:
                {
                    SettingType2(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.HP回復:
                {
                    SettingType3(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.HP増強:
                {
                    SettingType3(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.状態回復:
                {
                    SettingType3(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.キー:
                {
                    SettingType3(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.防具:
                {
                    SettingType4(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.ガスマスク:
                {
                    SettingType4(itemData, parent, out ngIndex);
                    break;
                }

                case ItemType.換金:
                {
                    SettingType2(itemData, parent, out ngIndex);
                    break;
                }
            }
        }

        /// <summary>
        /// 使用 is hidden and ショートカット登録 is shown. Whether 装備 or 装備解除 appears depends on the item
        /// being m_CurWeapon. ngIndex lists the hidden entries, for example {0, 2} for a weapon
        /// that is not equipped.
        /// </summary>
        private static void SettingType1(ItemVariableData itemData, Transform parent, out int[] ngIndex)
        {
            Setting(parent, SelectTarget.使用, false);
            Setting(parent, SelectTarget.ショートカット登録, true);

            if (itemData != GManager.instance.m_GameData.m_CurWeapon)
            {
                Setting(parent, SelectTarget.装備, true);
                Setting(parent, SelectTarget.装備解除, false);

                ngIndex = new int[2] { 0, 2 };
            }
            else //相手が装備中だったら
            {
                Setting(parent, SelectTarget.装備, false);
                Setting(parent, SelectTarget.装備解除, true);

                ngIndex = new int[2] { 0, 1 };
            }
        }

        /// <summary>
        /// Hides 使用, 装備, 装備解除 and ショートカット登録. Entries 3, 4, 5 and 7 are not touched, so they keep
        /// whatever active state they had before.
        /// </summary>
        private static void SettingType2(ItemVariableData itemData, Transform parent, out int[] ngIndex)
        {
            Setting(parent, SelectTarget.使用, false);
            Setting(parent, SelectTarget.装備, false);
            Setting(parent, SelectTarget.装備解除, false);
            Setting(parent, SelectTarget.ショートカット登録, false);

            ngIndex = new int[4] { 0, 1, 2, 6 };
        }

        /// <summary>
        /// Same as SettingType2 except that 使用 is shown, so 0 drops out of ngIndex, leaving {1, 2,
        /// 6}.
        /// </summary>
        private static void SettingType3(ItemVariableData itemData, Transform parent, out int[] ngIndex)
        {
            Setting(parent, SelectTarget.使用, true);
            Setting(parent, SelectTarget.装備, false);
            Setting(parent, SelectTarget.装備解除, false);
            Setting(parent, SelectTarget.ショートカット登録, false);

            ngIndex = new int[3] { 1, 2, 6 };
        }

        /// <summary>
        /// ngIndex includes 6 in both branches because ショートカット登録 is hidden for this layout.
        /// </summary>
        private static void SettingType4(ItemVariableData itemData, Transform parent, out int[] ngIndex)
        {
            Setting(parent, SelectTarget.使用, false);
            Setting(parent, SelectTarget.ショートカット登録, false);

            // Both armour and gas masks are compared with the protector fields that GetActiveList
            // checks.
            if (itemData != GManager.instance.m_GameData.m_CurProtector1 &&
                itemData != GManager.instance.m_GameData.m_CurProtector2)
            {
                Setting(parent, SelectTarget.装備, true);
                Setting(parent, SelectTarget.装備解除, false);

                ngIndex = new int[3] { 0, 2, 6 };
            }
            else //相手が装備中だったら
            {
                Setting(parent, SelectTarget.装備, false);
                Setting(parent, SelectTarget.装備解除, true);

                ngIndex = new int[3] { 0, 1, 6 };
            }
        }

        /// <summary>
        /// 対象の表示・非表示を切り替える
        /// </summary>
        private static void Setting(Transform parent, SelectTarget item, bool active)
        {
            // The parent needs at least seven children, since the highest value passed here is 6
            // (ショートカット登録).
            parent.GetChild((int)item).gameObject.SetActive(active);
        }
    }
}
