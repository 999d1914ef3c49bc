/*
 * A serializable record kept across all saves: play time, clear and defeat counts, achievement
 * bits and per-difficulty clear-time groups.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
	[Serializable]
    
	public class CommonData
	{
		[Header("総プレイ時間(秒)")] public float m_TotalPlayTime_Sec;
		
		[Header("総プレイ時間(分)")] public int m_TotalPlayTime_Min;
        
		[Header("総プレイ時間(時)")] public int m_TotalPlayTime_Hour;
		
		[Header("クリア回数")] public int m_ClearCount;
		
		[Header("敵撃破数")] public int m_EnemyDefeatCount;

		[Header("共通フラグ用ビット配列")] public int[] m_CommonFlagBitArray;

		public ClearTimeGroup[] m_ClearTimeGroupArray;

		public CommonData()
		{
			// One int holds 31 achievements, and one extra int is added: 40 values give 40 / 31 +
			// 1 = 2 ints.
			m_CommonFlagBitArray = new int[Enum.GetValues(typeof(Achievement)).Length / 31 + 1];
			
			m_ClearTimeGroupArray = new ClearTimeGroup[Enum.GetValues(typeof(Difficulty)).Length];
			
			for (int i = 0; i < m_ClearTimeGroupArray.Length; i++)
			{
				m_ClearTimeGroupArray[i] = new ClearTimeGroup(10);
			}
		}
	}
}
