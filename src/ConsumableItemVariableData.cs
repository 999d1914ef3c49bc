/*
 * Holds one stack of a consumable item together with a durability value. Durability starts at the
 * item's maximum from ItemInformation, drops through Wastage and returns to that maximum through
 * Repair. The copy constructors carry durability over, so a split or cloned stack keeps its wear.
 */
using System;

namespace ZaldaLia
{
    [Serializable]
    public class ConsumableItemVariableData : ItemVariableData
    {
        // 耐久力
        public int m_DurabilityValue = 100;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConsumableItemVariableData(ItemName itemName, int num) : base(itemName, num)
        {
            m_ItemName = itemName;
            m_Number = num;

            // 消耗品の場合は最大耐久値を初期値とする
            m_DurabilityValue = ItemInformation.GetConsumableItemParameter(m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
		}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConsumableItemVariableData(ConsumableItemVariableData data, int num)
        {
            // Copies name and durability from data but takes the count from num, so a stack can be
            // split while each part keeps the same wear.
            m_ItemName = data.m_ItemName;
            m_Number = num;
            m_DurabilityValue = data.m_DurabilityValue;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConsumableItemVariableData(ItemVariableData original)
        {
            // 引数をキャスト
            var data = original as ConsumableItemVariableData;

            // データセット
            m_ItemName = data.m_ItemName;
            m_Number = data.m_Number;
            m_DurabilityValue = data.m_DurabilityValue;
        }

        /// <summary>
        /// 耐久力を削る
        /// </summary>
        public override bool Wastage(int value)
        {
            // Subtraction is skipped once durability is at or below zero, so it never falls
            // further. For example, 10 minus 15 gives -5 and returns true, and later calls leave
            // -5 and still return true.
            if (m_DurabilityValue > 0)
            {
                m_DurabilityValue -= value;
            }

            if (m_DurabilityValue <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 耐久力を修理
        /// </summary>
        public void Repair()
        {
            // Restores durability to the same maximum that the name-and-count constructor used.
            m_DurabilityValue = ItemInformation.GetConsumableItemParameter(m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
        }

        /// <summary>
        /// 耐久力を取得
        /// </summary>
        public override int GetDurabilityValue() => m_DurabilityValue;
    }
}
