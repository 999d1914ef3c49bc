/*
 * Draws one inventory slot's UI from an item's data, and swaps two entries of the possessed-items
 * array. ItemSlot caches the slot's image, equipment mark, shortcut mark, count text and
 * durability slider once. Its Update picks one of three looks: unavailable slot, empty slot, or
 * filled slot. For a filled slot it reads the equipped items and shortcut keys on GManager and the
 * sprite tables on SpriteContainer, and chooses the count text and gauge from the item type.
 * Callers must call Update again after any change to the item or to that shared state, since
 * nothing here refreshes on its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class ItemSlot
    {
        Image m_ItemImage = null;
        Image m_EquipmentImage = null;
        Image m_ShortcutImage = null;
        TextMeshProUGUI m_NumberText = null;
        Slider m_DurabilityValueSlider = null;

        /// <summary>
        /// Needs the slot's children in a fixed order: child 0 is the equipment mark, 1 the
        /// shortcut mark, 2 the count text and 3 the durability slider, while the slot root itself
        /// carries the item image.
        /// </summary>
        public ItemSlot(Transform itemSlot)
        {
            m_ItemImage = itemSlot.GetComponent<Image>();
            m_EquipmentImage = itemSlot.GetChild(0).GetComponent<Image>();
            m_ShortcutImage = itemSlot.GetChild(1).GetComponent<Image>();
            m_NumberText = itemSlot.GetChild(2).GetComponent<TextMeshProUGUI>();
            m_DurabilityValueSlider = itemSlot.GetChild(3).GetComponent<Slider>();
        }

        //インスタンスの持ってるアイテム情報から表示を更新する
        public void Update(bool available, ItemVariableData itemData)
        {
            // When available is false, itemData is never read on this path, so callers pass null
            // for slots beyond the unlocked count.
            if (!available)
            {
                //アイテムが入ってない：スロットが使用不可

                //アイテムイメージ
                m_ItemImage.color = Color.white;
                m_ItemImage.sprite = SpriteContainer.instance.m_Disable;
                // Turning raycastTarget off keeps the pointer from hitting a locked slot, while
                // the empty-slot look below keeps it on so empty slots stay selectable.
                m_ItemImage.raycastTarget = false;

                //装備アイコン
                m_EquipmentImage.enabled = false;

                //ショートカットアイコン
                m_ShortcutImage.sprite = null;
                m_ShortcutImage.enabled = false;

                //個数テキスト
                m_NumberText.text = "";

                //耐久値
                m_DurabilityValueSlider.value = 0;
            }
            else if (itemData.m_ItemName == ItemName.未登録)
            {
                //アイテムが入ってない：空きスロット

                //アイテムイメージ
                m_ItemImage.color = Color.black;
                // An empty slot is shown as a black image with no sprite, which is different from
                // the white disabled sprite of a locked slot.
                m_ItemImage.sprite = null;
                m_ItemImage.raycastTarget = true;

                //装備アイコン
                m_EquipmentImage.enabled = false;

                //ショートカットアイコン
                m_ShortcutImage.sprite = null;
                m_ShortcutImage.enabled = false;

                //個数テキスト
                m_NumberText.text = "";

                //耐久値
                m_DurabilityValueSlider.value = 0;
            }
            else
            {
                //アイテムが入ってる

                //アイテムイメージ
                m_ItemImage.color = Color.white;
                // The icon table is indexed by the item name's enum value, so its order must
                // follow that enum.
                m_ItemImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)itemData.m_ItemName];
                m_ItemImage.raycastTarget = true;

                //装備アイコン表示
                if (CheckWeaponOrProtector(itemData))
                {
                    // The equipment mark depends only on whether this data is the current weapon
                    // or one of the two current protectors.
                    m_EquipmentImage.enabled = true;
                }
                else
                {
                    m_EquipmentImage.enabled = false;
                }


                //ショートカットアイコン表示
                //全部の登録対象をチェック
                //　もし登録を発見したら、その番号によってショートカットイメージを決定して、合致のフラグを立てる
                //　登録対象の中にデータがなかった場合、ショートカットイメージはnullとして、非アクティブにする 
                for (int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++)
                {
                    // The key index of the first match picks the icon, so a match at index 2 shows
                    // m_ShortcutIcons[2] and stops the loop. The icon is hidden only on the last
                    // pass, and only when no key held the item.
                    if (itemData == GManager.instance.m_GameData.m_ShortcutKey[i])
                    {
                        m_ShortcutImage.sprite = SpriteContainer.instance.m_ShortcutIcons[i];
                        m_ShortcutImage.enabled = true;

                        break;
                    }
                    else if (i == GManager.instance.m_GameData.m_ShortcutKey.Length - 1 && itemData != GManager.instance.m_GameData.m_ShortcutKey[i])
                    {
                        m_ShortcutImage.sprite = null;
                        m_ShortcutImage.enabled = false;
                    }
                }


                //アイテムのタイプを取得する
                ItemType itemType = ItemInformation.GetItemType(itemData.m_ItemName);

                if (itemType == ItemType.武器)
                {
                    //その武器の種類を取得する
                    WeaponType weaponType = ItemInformation.GetWeaponType(itemData.m_ItemName);

                    if(weaponType == WeaponType.銃)
                    {
                        // The as cast expects gun items to be stored as GunItemVariableData. The
                        // text is current over maximum rounds, with the maximum looked up for the
                        // item's cap level; for example, 5 loaded with a maximum of 12 shows
                        // "5/12".
                        GunItemVariableData data = itemData as GunItemVariableData;

                        //個数テキスト用情報
                        int maxCap = ItemInformation.GetGunParameter(data.m_ItemName, ItemInformation.GunParameterName.最大装弾数, data.m_CapLv);
                        m_NumberText.text = string.Format("{0}/{1}", data.m_CurCap, maxCap);


                        //耐久値
                        m_DurabilityValueSlider.value = 0; //ゲージ非表示

                    }
                    else if(weaponType == WeaponType.近接)
                    {
                        //個数テキスト
                        m_NumberText.text = "";

                        //耐久値
                        ConsumableItemVariableData data = (ConsumableItemVariableData)itemData;
                        // The slider's range is set per item, so the gauge shows current
                        // durability against this item's own maximum; for example, 30 of 60 fills
                        // it halfway.
                        int maxDurability = ItemInformation.GetConsumableItemParameter(data.m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
                        m_DurabilityValueSlider.maxValue = maxDurability;
                        m_DurabilityValueSlider.value = data.m_DurabilityValue;
                    }
                    else if(weaponType == WeaponType.投てき)
                    {
                        //個数テキスト 
                        m_NumberText.text = string.Format("{0}", itemData.m_Number);

                        //耐久値
                        m_DurabilityValueSlider.value = 0; //ゲージ非表示
                    }
                }
                else if(itemType == ItemType.防具)
                {
                    //個数テキスト
                    m_NumberText.text = "";

                    //耐久値
                    ConsumableItemVariableData data = itemData as ConsumableItemVariableData;
                    // Armour uses the same melee maximum-durability parameter lookup as melee
                    // weapons to size its gauge.
                    int maxDurability = ItemInformation.GetConsumableItemParameter(data.m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
                    m_DurabilityValueSlider.maxValue = maxDurability;
                    m_DurabilityValueSlider.value = data.m_DurabilityValue;
                }
                else if(itemType == ItemType.ガスマスク)
                {
                    //個数テキスト
                    m_NumberText.text = "";

                    //耐久値
                    m_DurabilityValueSlider.value = 0; //ゲージ非表示
                }
                else
                {
                    //個数テキスト 
                    m_NumberText.text = string.Format("{0}", itemData.m_Number);

                    //耐久値
                    m_DurabilityValueSlider.value = 0; //ゲージ非表示
                }
            }

        }

        /// <summary>
        /// Returns true when the data equals, by ==, the current weapon or either current
        /// protector.
        /// </summary>
        bool CheckWeaponOrProtector(ItemVariableData data)
        {
            if(data == GManager.instance.m_GameData.m_CurWeapon
            || data == GManager.instance.m_GameData.m_CurProtector1
            || data == GManager.instance.m_GameData.m_CurProtector2)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Swaps the entries at two indexes of the possessed-items array; equal indexes leave it
    /// unchanged. Slot displays are not refreshed here, so the caller must redraw them.
    /// </summary>
    public static class ItemSlotReplace
    {
        public static void Replace(int itemSlotIndex1, int itemSlotIndex2)
        {
            var work = GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex1];
            var nextWork = GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex2];

            GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex1] = nextWork;
            GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex2] = work;
        }
    }
}
