using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// 巡回派生クラス②：ランダム順に巡回
	/// </summary>
	public class EnemyPatrolDerive_RandomOrder : EnemyPatrolAbstract
	{
		public EnemyPatrolDerive_RandomOrder(Transform[] targetArray) : base(targetArray)
		{
		}

		/// <summary>
		/// Any target but the current one, each equally likely; with one target it stays there.
		/// </summary>
		protected override int NextIndex()
		{
			if (m_TargetArray.Length <= 1) return 0;

			// 現在の巡回先を除いた中から選ぶ
			int index = Random.Range(0, m_TargetArray.Length - 1);
			if (index >= m_Index) index++;

			return index;
		}
	}
}
