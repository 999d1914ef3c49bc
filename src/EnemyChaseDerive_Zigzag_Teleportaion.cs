/*
 * Zigzag chase that reuses the relay points built by EnemyChaseDerive_Zigzag_Warp but walks the
 * agent to each one over the NavMesh, and sets the Animator speed at start. Execute adds a 中継点移動中
 * step: RelayStart sets a destination, Relay waits for arrival, and UpdateRelayPoint advances the
 * index. After the last point, the chase goes straight to ApproachToPlayer, with no warp near the
 * player.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Zigzag_Teleportaion : EnemyChaseDerive_Zigzag_Warp
	{
		/// <summary>
		/// The 2f default is replaced by the constructor argument before any use.
		/// </summary>
		float m_Speed = 2f;

		public EnemyChaseDerive_Zigzag_Teleportaion(float speed)
		{
			m_Speed = speed;
		}

		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
		{
			miss = false;
			EnemyMoveBlendTreeController.SetFloat(agent, anim);

			if (forcedTermination) { return Exit(anim); }

			switch (m_CurState)
			{
				case State.追跡開始:
					Start(agent, anim, hash, State.中継点移動開始);
					break;

				case State.中継点移動開始:
					RelayStart(agent);
					break;

				case State.中継点移動中:
					Relay(agent);
					break;

				case State.中継点更新:
					UpdateRelayPoint();
					break;

				case State.プレイヤー追跡開始:
					StartApproach(agent, anim);
					break;

				case State.プレイヤー追跡中:
					ApproachToPlayer(agent);
					break;
			}

			return false;
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
		{
			if (anim.speed != m_Speed)
			{
				anim.speed = m_Speed;
			}

			// The base Start rebuilds the relay points and resets m_Index to 0 before the common
			// start runs.
			base.Start(agent, anim, hash, nextState);
		}

		public override void RelayStart(NavMeshAgent agent)
		{
			// Walks to the point through the NavMesh instead of warping; arrival is checked in
			// Relay; with no relay point it goes straight to the player approach.
			if (m_RelayPoints.Count == 0) { m_CurState = State.プレイヤー追跡開始; return; }
			agent.SetDestination(m_RelayPoints[m_Index]);
			m_CurState = State.中継点移動中;
		}

		private void Relay(NavMeshAgent agent)
		{
			// Arrival means within 1 unit (squared distance at most 1). Until then the state stays
			// 中継点移動中 and this check repeats each call.
			if (Vector3.SqrMagnitude(agent.destination - agent.transform.position) <= 1f)
			{
				m_CurState = State.中継点更新;
			}
		}

		public override void StartApproach(NavMeshAgent agent, Animator anim)
		{
			// Replaces the base version so no EnemyWarpAroundPlayer jump happens before the final
			// approach.
			m_CurState = State.プレイヤー追跡中;
		}
	}
}
