namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 銃声・走り
	/// Hears gunshots and a running player; walking is never heard.
	/// </summary>
	public class EnemyEarSearchDerive_0 : EnemyEarSearchBase
	{
		public override bool SearchByEar(Transform enemy)
		{
			// 走って移動している時だけ聞こえる
			if (PlayerMove.m_Input.sqrMagnitude > 0f && PlayerMove.m_CurMode == PlayerMove.MoveMode.走る)
			{
				if (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - enemy.position) <= m_SqrHearRunRange)
				{
					return true;
				}
			}

			return false;
		}
	}
}
