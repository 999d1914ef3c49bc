/*
 * Randomly teleports an agent near the player along the player's facing. There is one chance in
 * three each of staying put, landing 3 units in front, or landing 3 units behind.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public static class EnemyWarpAroundPlayer
	{
		static public void Warp(NavMeshAgent agent)
		{
			int num = Random.Range(0, 3);

			//ワープなし・前方・後方のランダム分岐
			if (num == 0) { return; }

			//前後どちらかを抽選
			Vector3 forPos;

			//前方へ計算
			if (num == 1)
			{
				forPos = PlayerManager.m_GroundPos + PlayerManager.instance.transform.forward * 3;
			}
			//後方へ計算
			else
			{
				forPos = PlayerManager.m_GroundPos - PlayerManager.instance.transform.forward * 3;
			}

			NavMeshHit navMeshHit;
			// Snaps the target to the NavMesh within 1 unit on any area; if no point is found, the
			// agent does not move.
			bool isCalculated = NavMesh.SamplePosition(forPos, out navMeshHit, 1f, ~0);
			if (isCalculated)
			{
				agent.Warp(navMeshHit.position);
			}
		}
	}
}
