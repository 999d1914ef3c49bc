/*
 * Variant of the close-range hearing check whose Raycast override always returns true, so no
 * line-of-sight test ever blocks it.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 雑魚エネミー1
	/// </summary>
	public class EnemyEarSearchDerive_3 : EnemyEarSearchDerive_2
	{
		public override bool Raycast(Transform eye)
		{
			return true;
		}
	}
}
