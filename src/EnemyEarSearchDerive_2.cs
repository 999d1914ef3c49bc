/*
 * Hearing check for close-range enemies. It reports the player as heard only while there is
 * movement input and the player's ground position is within the squared range for the current move
 * mode: the run range for running, the walk range for walking. Any other mode is never heard.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 近接
	/// </summary>
	public class EnemyEarSearchDerive_2 : EnemyEarSearchDerive_0
	{
		private int m_SqrHearWalkRange;

		/// <summary>
		/// Every range is a squared distance; for example, passing 25 means 5 units. The gun range
		/// and action are stored in inherited fields, and this class does not read them itself.
		/// </summary>
		public void Init(int sqrHearGunRange, EnemyEarSearchBase.Action action, int sqrHearRunRange, int sqrHearWalkRange)
		{
			m_SqrHearGunRange = sqrHearGunRange;
			m_Action = action;
			m_SqrHearRunRange = sqrHearRunRange;
			m_SqrHearWalkRange = sqrHearWalkRange;
		}

		public override bool SearchByEar(Transform enemy)
		{
			// With no movement input, the player is never heard, even when standing inside either
			// range.
			if (PlayerMove.m_Input.sqrMagnitude > 0f)
			{
				if (PlayerMove.m_CurMode == PlayerMove.MoveMode.走る)
				{
					if (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - enemy.position) <= m_SqrHearRunRange)
					{
						return true;
					}
				}
				else if(PlayerMove.m_CurMode == PlayerMove.MoveMode.歩く)
				{
					if (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - enemy.position) <= m_SqrHearWalkRange)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
