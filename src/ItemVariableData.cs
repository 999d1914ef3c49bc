/*
 * Base record for a held item: a name and a count, with methods to add, consume or re-register
 * them. Gun and consumable queries are declared here as virtuals that return 0 or false or do
 * nothing. Callers can therefore query any item uniformly, and only the derived gun and consumable
 * classes supply real values.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class ItemVariableData
    {
        [Header("アイテム名")]
        public ItemName m_ItemName;

        [Header("所持数")]
        public int m_Number;



        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ItemVariableData() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ItemVariableData(ItemName itemName, int num)
        {
            m_ItemName = itemName;
            m_Number = num;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ItemVariableData(ItemVariableData original)
        {
            // データセット
            m_ItemName = original.m_ItemName;
            m_Number = original.m_Number;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            // Resets the slot to the unregistered name with a zero count, marking it empty.
            m_ItemName = ItemName.未登録;
            m_Number = 0;
        }

        /// <summary>
        /// 取得
        /// </summary>
        public void Get(int num)
        {
            // 加算して結果がint.MaxValueに収まるか？
            if ((int.MaxValue - (m_Number + num)) >= 0)
            {
                // 個数増加
                m_Number += num;
            }
            // 所持可能値を超えた場合
            else
            {
                // Reached when int.MaxValue minus the sum is negative; otherwise num is simply
                // added, for example 3 plus 2 gives 5.
                m_Number = int.MaxValue;
            }
        }

        /// <summary>
        /// 消費
        /// </summary>
        public bool Consume(int num)
        {
            // 個数消費
            m_Number -= num;

            // 残り個数が0になるかどうかを返す。
            if (m_Number <= 0)
            {
                // Returns true at zero or below, for example consuming 3 from 3 leaves 0 and
                // returns true. The count is not clamped, so consuming 5 from 3 leaves -2.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 登録
        /// </summary>
        public void Register(ItemName itemName, int number)
        {
            // Overwrites both fields without combining them with the previous values, unlike Get.
            m_ItemName = itemName;
            m_Number = number;
        }

        #region 銃アイテム

        /// <summary>
        /// 銃弾消費
        /// </summary>
        public virtual void BulletConsume() { }

        /// <summary>
        /// 攻撃力強化段階数を取得
        /// </summary>
        public virtual int GetAtkLevel()
        {
            // Non-gun items report upgrade level 0; GunItemVariableData overrides these.
            return 0;
        }
        
        /// <summary>
        /// 連射速度強化段階数を取得
        /// </summary>
        public virtual int GetSpdLevel()
        {
            return 0;
        }

        /// <summary>
        /// 射程強化段階数を取得
        /// </summary>
        public virtual int GetRanLevel()
        {
            return 0;
        }

        /// <summary>
        /// 命中精度強化段階数を取得
        /// </summary>
        public virtual int GetCriLevel()
        {
            return 0;
        }

        /// <summary>
        /// 装弾数強化段階数を取得
        /// </summary>
        public virtual int GetCapLevel()
        {
            return 0;
        }

        /// <summary>
        /// 現在装弾数を取得
        /// </summary>
        public virtual int GetCurrentCapacity()
        {
            // Non-gun items report zero loaded rounds, and Replenishment and BulletConsume do
            // nothing for them.
            return 0;
        }

        /// <summary>
        /// リロード
        /// </summary>
        public virtual void Replenishment(int num)
        {
        }

        #endregion

        #region 消耗品アイテム

        /// <summary>
        /// 耐久力を取得
        /// </summary>
        public virtual int GetDurabilityValue() => 0;

        /// <summary>
        /// 耐久力を削る
        /// </summary>
        /// <param name="value">削る値</param>
        public virtual bool Wastage(int value) { return false; }

		#endregion
	}
}
