/*
 * HUD panel for the current weapon. Every display method reads GManager's m_CurWeapon at the
 * moment it is called and shows its icon plus one detail: ammo text for guns, a durability slider
 * for melee weapons, or a total count for grenades. Weapons call the matching method after each
 * change, and Erase when the weapon is lowered.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    public class WeaponPropertyDisplay : MonoBehaviour
    {
        /// <summary>
        /// Weapons reach the panel through this static, which is set in Awake.
        /// </summary>
        public static WeaponPropertyDisplay instance;

        public Image m_WeaponItemIconImage;
        public TextMeshProUGUI m_CapText;
        public Slider m_Slider;
        public Image m_SliderImage;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Hides the panel at start, so it appears only once a weapon is raised.
            Erase();
        }

        /// <summary>
        /// Hides the icon, the text and the slider image. The Slider component itself and its value
        /// are left as they are.
        /// </summary>
        public void Erase()
        {
            m_WeaponItemIconImage.sprite = null;
            m_WeaponItemIconImage.enabled = false;

            m_CapText.text = null;
            m_CapText.enabled = false;

            m_SliderImage.enabled = false;
        }

        // 銃のステータス表示
        public void GunPropDisp(int maxCap)
        {
            // m_CurWeapon must be set before this is called.
            var type = GManager.instance.m_GameData.m_CurWeapon.m_ItemName;

            // アイコン表示
            m_WeaponItemIconImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)type];
            // m_ItemIcons is indexed by the ItemName's integer value, so its order must follow the
            // enum.
            m_WeaponItemIconImage.enabled = true;

            // 残弾表示
            m_CapText.text = $"{GManager.instance.m_GameData.m_CurWeapon.GetCurrentCapacity()} / {maxCap}";
            // For example, 12 rounds left in a 30-round magazine shows "12 / 30".
            m_CapText.enabled = true;

            // Slider オフ
            m_Slider.enabled = false;
            m_SliderImage.enabled = false;
        }

        // 近接武器のステータス表示
        public void MeleePropDisp()
        {
            var type = GManager.instance.m_GameData.m_CurWeapon.m_ItemName;

            // アイコン表示
            m_WeaponItemIconImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)type];
            m_WeaponItemIconImage.enabled = true;

            // Cap表示 オフ
            m_CapText.text = null;
            m_CapText.enabled = false;

            // 最大耐久値
            m_Slider.maxValue = ItemInformation.GetConsumableItemParameter(
                type, ItemInformation.MeleeParameterName.最大耐久値);
            // 現在の耐久値
            m_Slider.value = GManager.instance.m_GameData.m_CurWeapon.GetDurabilityValue();
            m_Slider.enabled = true;
            m_SliderImage.enabled = true;
        }

        // スローイング武器のステータス表示
        public void ThrowingPropDisp()
        {
            // The count sums every inventory stack with this item's name. For example, stacks of 2
            // and 3 show "5".
            var type = GManager.instance.m_GameData.m_CurWeapon.m_ItemName;

            // 手榴弾の所持数を取得
            var number = GetThrowingNumber(type);

            // アイコン表示
            m_WeaponItemIconImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)type];
            m_WeaponItemIconImage.enabled = true;

            // 所持数表示
            m_CapText.text = $"{number}";
            m_CapText.enabled = true;

            // Slider オフ
            m_Slider.enabled = false;
            // The slider value is zeroed so a stale durability does not remain while it is hidden.
            m_Slider.value = 0.0f;
            m_SliderImage.enabled = false;
        }

        // 手榴弾の所持数を返す
        private int GetThrowingNumber(ItemName itemName)
        {
            // 合計した手榴弾の所持数
            int result = 0;

            // アイテム所持数取得
            for (int i = 0;i<GManager.instance.m_GameData.m_AvailableItemSlotNum;i++)
            {
                // 手榴弾の番号
                if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == itemName)
                {
                    result += GManager.instance.m_GameData.m_ItemsInPossession[i].m_Number;
                }
            }

            return result;
        }
    }
}
