/*
 * Takes an item out of the held items. Every slot whose name matches is either cleared outright
 * when m_All is set, or reduced by m_Num and cleared once Consume reports it empty.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_ItemConsume : FlagEventBase
    {
        [Header("アイテム名")]
        [SerializeField] private ItemName m_ItemName;

        [Header("全消費")]
        [SerializeField] private bool m_All;

        [Header("消費数量")]
        [SerializeField] private int m_Num;

        public override void Execute()
        {
            // Every matching slot is processed, not just the first one found.
            foreach (var item in GManager.instance.m_GameData.m_ItemsInPossession)
            {
                if (item.m_ItemName == m_ItemName)
                {
                    if (m_All)
                    {
                        item.Init();
                    }
                    else
                    {
                        // 使い切ったら空欄に戻す
                        if (item.Consume(m_Num)) item.Init();
                    }
                }
            }
        }
    }
}
