/*
 * Holds one merchant's goods and four price multipliers. When trading starts, it opens the shop
 * menu and hands each sub-menu its multiplier, with the goods going to the purchase menu.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class Merchant : MonoBehaviour
    {
		[Header("割引・割増率(購入)")]
        [SerializeField] private float m_MuitiplierForPurchase = 1.0f;

        [Header("割引・割増率(売却)")]
        [SerializeField] private float m_MuitiplierForSale = 1.0f;

        [Header("割引・割増率(強化)")]
        [SerializeField] private float m_MultiplierForReinforce = 1.0f;

        [Header("割引・割増率(修理)")]
        [SerializeField] private float m_MultiplierForRepair = 1.0f;

        [Header("商品配列")]
        [SerializeField] private Merchandise[] m_MerchandiseArray = null;

        /// <summary>
        /// 商品取引開始
        /// </summary>
        public void OpenShopSelectMenu()
		{
            // Opens the select menu first, then configures the purchase, sell, reinforcement and
            // repair menus from this merchant's fields, so each merchant can price differently.
            ShopSelectMenuController.instance.Open();
            PurchaseMenuController.instance.Setting(m_MerchandiseArray, m_MuitiplierForPurchase);
            SellMenuController.instance.Setting(m_MuitiplierForSale);
            ReinforcementMenuController.instance.Setting(m_MultiplierForReinforce);
            RepairMenuController.instance.Setting(m_MultiplierForRepair);
		}
	}
}
