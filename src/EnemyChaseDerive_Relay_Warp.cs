/*
 * Relay chase variant that teleports the agent onto each relay point instead of walking there. It
 * may also warp the agent in front of or behind the player when the final approach begins.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Relay_Warp : EnemyChaseDerive_Relay_Normal
	{
		public EnemyChaseDerive_Relay_Warp(Transform[] relayPoints)
		: base(relayPoints) { }

		public override void RelayStart(NavMeshAgent agent)
		{
			agent.Warp(m_RelayPoints[m_Index].position);
			m_CurState = State.中継点更新;
		}

		public override void StartApproach(NavMeshAgent agent, Animator anim)
		{
			EnemyWarpAroundPlayer.Warp(agent);
			base.StartApproach(agent, anim);
		}
	}
}
