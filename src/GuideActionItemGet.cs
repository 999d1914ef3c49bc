/*
 * Item guide action that, besides the base operation guide, shows the item's icon and count
 * through the guide mark manager.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// アイテム取得用のガイドアクション
    /// </summary>
    public class GuideActionItemGet : GuideActionBase
    {
        /// <summary>
        /// アイテム
        /// </summary>
        [Header("アイテム")]
        [SerializeField] private ItemObjectBase m_Base;

        #region 標準メソッド

        /// <summary>
        /// ガイドアクションを実行するメソッド
        /// </summary>
        public override void Execute()
        {
            base.Execute();

            // The icon array is indexed by the ItemName value, so it must follow the enum's order.
            Sprite sprite = SpriteContainer.instance.m_ItemIcons[(int)m_Base.GetName()];
            int num = m_Base.GetNum();

            GuideMarkDisplayManager.instance.ItemIconDisplay(sprite, num);
        }

        #endregion
    }
}
