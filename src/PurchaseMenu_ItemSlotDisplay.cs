/*
 * Shows the player's held items in a row of slot objects inside the purchase menu. OnEnable builds
 * one ItemSlot for each child of the slot parent and draws it at once. Update redraws every slot
 * from GManager's game data, and the quantity screen calls it through the static instance right
 * after a purchase. Slot i always shows m_ItemsInPossession[i]. OnDisable drops the slot array, so
 * Update can only run between OnEnable and OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 購入メニューの、所持アイテムを表示する
    /// </summary>
    [System.Serializable]
    public class PurchaseMenu_ItemSlotDisplay
    {
        /// <summary>
        /// Assigned in Awake; other menu classes reach this object through it.
        /// </summary>
        public static PurchaseMenu_ItemSlotDisplay instance;

        [Header("アイテムスロット親オブジェクト")]
        [SerializeField]
        Transform m_ItemSlotParent = default;

        ItemSlot[] m_ItemSlotArray = default;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // The slot count is fixed when the menu is enabled. Children added to the parent later
            // are not drawn until the next OnEnable.
            m_ItemSlotArray = new ItemSlot[m_ItemSlotParent.childCount];

            for (int i = 0; i < m_ItemSlotArray.Length; i++)
            {
                // Each child needs an Image on itself and a TextMeshProUGUI on its first child,
                // because the ItemSlot constructor looks them up in exactly those places.
                m_ItemSlotArray[i] = new ItemSlot(m_ItemSlotParent.GetChild(i));
                m_ItemSlotArray[i].Update(i);
            }
        }

        public void Update()
        {
            for (int i = 0; i < m_ItemSlotArray.Length; i++)
            {
                m_ItemSlotArray[i].Update(i);
            }
        }

        public void OnDisable()
        {
            m_ItemSlotArray = default;
        }

        private class ItemSlot
        {
            Image m_ItemIconImage;
            TextMeshProUGUI m_NumText;

            public ItemSlot(Transform t)
            {
                m_ItemIconImage = t.GetComponent<Image>();
                m_NumText = t.GetChild(0).GetComponent<TextMeshProUGUI>();
            }

            public void Update(int slotIndex)
            {
                // Only slots below m_AvailableItemSlotNum are unlocked. For example, with 4
                // available, slots 0–3 show their contents and slots 4 and up take the else
                // branch.
                if (slotIndex < GManager.instance.m_GameData.m_AvailableItemSlotNum)
                {
                    ItemName itemName = GManager.instance.m_GameData.m_ItemsInPossession[slotIndex].m_ItemName;

                    // The 未登録 entry marks an empty slot: black tint, no sprite and no count, and it
                    // returns before the type checks.
                    if (itemName == ItemName.未登録)
                    {
                        m_ItemIconImage.color = Color.black;
                        m_ItemIconImage.sprite = null;
                        m_NumText.text = null;
                        return;
                    }
                    else
                    {
                        m_ItemIconImage.color = Color.white;
                        // The icon table is indexed by the ItemName value cast to int, so its
                        // order must follow the enum.
                        m_ItemIconImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)itemName];
                    }


                    // The count text depends on the kind of item. Guns show current/max rounds,
                    // melee weapons show nothing, and throwing weapons and all non-weapons show
                    // m_Number.
                    if (ItemInformation.GetItemType(itemName) == ItemType.武器)
                    {
                        if (ItemInformation.GetWeaponType(itemName) == WeaponType.銃)
                        {
                            int cur = GManager.instance.m_GameData.m_ItemsInPossession[slotIndex].GetCurrentCapacity();
                            // The maximum comes from the gun parameter table at this item's
                            // capacity level. For example, 3 rounds loaded with a table maximum of
                            // 12 at that level gives "3/12".
                            int max = ItemInformation.GetGunParameter(itemName, ItemInformation.GunParameterName.最大装弾数,
                                GManager.instance.m_GameData.m_ItemsInPossession[slotIndex].GetCapLevel());

                            m_NumText.text = string.Format("{0}/{1}", cur, max);
                        }
                        else if (ItemInformation.GetWeaponType(itemName) == WeaponType.近接)
                        {
                            m_NumText.text = null;
                        }
                        else if (ItemInformation.GetWeaponType(itemName) == WeaponType.投てき)
                        {
                            m_NumText.text = string.Format("{0}", GManager.instance.m_GameData.m_ItemsInPossession[slotIndex].m_Number);
                        }
                    }
                    else
                    {
                        m_NumText.text = string.Format("{0}", GManager.instance.m_GameData.m_ItemsInPossession[slotIndex].m_Number);
                    }
                }
                else
                {
                    // Locked slots get the disabled sprite and no count.
                    m_ItemIconImage.sprite = SpriteContainer.instance.m_Disable;
                    m_NumText.text = null;
                }
            }
        }
    }
}
