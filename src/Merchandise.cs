using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 商品（商人の商品配列の1件）
    /// </summary>
    [Serializable]
    public class Merchandise
    {
        [Header("商品名")]
        public ItemName m_ItemName;

        /// <summary>
        /// なし means unlimited goods. Any other flag marks one-off goods: buying sets it, and the
        /// purchase menu shows the goods as sold out while it is set (selling the item back switches
        /// it off again for armour and the gas mask).
        /// </summary>
        [Header("フラグ(なし = 無制限)")]
        public Flag m_Flag;

        /// <summary>
        /// 単価（購入価格 × 商人の倍率）
        /// </summary>
        public int GetUnitPrice()
        {
            // Truncates toward zero, as the sell and repair prices do.
            return (int)(ItemInformation.GetPurchasePrice(m_ItemName) * PurchaseMenuController.instance.m_Multiplier);
        }

        /// <summary>
        /// 購入
        /// </summary>
        public void Purchase(int number)
        {
            int price = GetUnitPrice() * number;

            // 所持金不足
            if (GManager.instance.m_GameData.m_Money < price)
            {
                GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }

            // Checked before paying, so goods that do not fit cost nothing.
            if (!ItemGetHelper.CheckAllStored(m_ItemName, number))
            {
                GameMessageManager.instance.Display(GameMessage.所持数オーバー, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }

            // 所持金処理
            GManager.instance.m_GameData.m_Money -= price;

            // アイテム入手
            ItemGetHelper.ItemGet(m_ItemName, number, out _);

            // 一点物は売り切れにする
            if (m_Flag != Flag.なし)
            {
                BitCalculator.FlagChange(m_Flag);
            }

            // SE再生
            SoundManager.instance.PlaySE(SE.所持金);
        }
    }
}
