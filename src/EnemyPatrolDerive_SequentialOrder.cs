/*
 * Picks patrol targets in array order. The index wraps to the first target after the last one.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// 巡回派生クラス①：配列順に巡回(最後の次は最初に戻る)
	/// </summary>
	public class EnemyPatrolDerive_SequentialOrder : EnemyPatrolAbstract
	{
		public EnemyPatrolDerive_SequentialOrder(Transform[] targetArray) : base(targetArray)
		{
		}

		protected override int NextIndex()
		{
			// With three targets the indices run 0, 1, 2, 0.
			return (m_Index + 1) % m_TargetArray.Length;
		}
	}
}
