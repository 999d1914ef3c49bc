/*
 * Builds a zigzag of NavMesh points along the straight line from the enemy to the player's ground
 * position, then teleports the agent through them one state step at a time before chasing the
 * player. Start fills m_RelayPoints and resets m_Index. Execute then alternates RelayStart, which
 * warps to the current point, and UpdateRelayPoint, which advances the index, until the last
 * point. After that, StartApproach may warp near the player and ApproachToPlayer takes over. The
 * list and index are public and are reused by EnemyChaseDerive_Zigzag_Teleportaion.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Zigzag_Warp : EnemyChaseAbstract
	{
		/// <summary>
		/// Filled only by GetRelayPoints, which clears it at every chase start, so points from an
		/// earlier chase never remain.
		/// </summary>
		public List<Vector3> m_RelayPoints;
		public int m_Index;

		public EnemyChaseDerive_Zigzag_Warp()
		=> m_RelayPoints = new List<Vector3>();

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
			GetRelayPoints(agent.transform);
			// Reset after the rebuild so the walk starts at the first new point.
			m_Index = 0;
			base.Start(agent, anim, hash, nextState);
		}

		private void GetRelayPoints(Transform enemy)
		{
			// origin is a unit direction toward the player, not a position. If the enemy stands
			// exactly on m_GroundPos, Normalize leaves it zero and distance is 0, so no points are
			// produced.
			Vector3 origin = PlayerManager.m_GroundPos - enemy.position;
			origin.Normalize();

			// Rotating ±90 degrees about the y axis gives unit sideways vectors; for example,
			// origin (0,0,1) gives (1,0,0) on the right and (-1,0,0) on the left.
			Vector3 rightOffset = Quaternion.Euler(0, 90, 0) * origin;
			Vector3 leftOffset = Quaternion.Euler(0, -90, 0) * origin;

			Ray ray = new Ray(enemy.position, origin);
			float dis = Vector3.Distance(enemy.position, PlayerManager.m_GroundPos);
			List<Vector3> relayPos = new List<Vector3>();
			// Takes one sample per whole unit along the line, starting at the enemy itself. For
			// example, a distance of 3.5 gives i = 0, 1, 2 and 3, which is four samples.
			for (int i = 0; i < dis; i++)
			{
				if (i <= dis)
				{
					relayPos.Add(ray.GetPoint(i));
				}
			}

			m_RelayPoints.Clear();

			bool isRightOffset = false;
			// Sides alternate by sample, right first, so the points weave across the line one unit
			// out.
			for (int i = 0; i < relayPos.Count; i++)
			{
				Vector3 offset;

				if (isRightOffset == false)
				{
					offset = relayPos[i] + rightOffset;
				}
				else
				{
					offset = relayPos[i] + leftOffset;
				}

				NavMeshHit navMeshHit;
				// Each offset is snapped to a NavMesh position within 1 unit on any area. Samples
				// with no NavMesh nearby are dropped, so the list can be shorter than relayPos, or
				// empty, and two kept points in a row may sit on the same side.
				bool isCalculated = NavMesh.SamplePosition(offset, out navMeshHit, 1f, ~0);
				if (isCalculated)
				{
					m_RelayPoints.Add(navMeshHit.position);
				}

				isRightOffset = !isRightOffset;
			}
		}

		public virtual void RelayStart(NavMeshAgent agent)
		{
			// Indexes the list directly once at least one relay point has survived the NavMesh
			// sampling; with none, it goes straight to the player approach.
			if (m_RelayPoints.Count == 0) { m_CurState = State.プレイヤー追跡開始; return; }
			agent.Warp(m_RelayPoints[m_Index]);
			m_CurState = State.中継点更新;
		}

		public void UpdateRelayPoint()
		{
			// Advances one index and returns to the relay start to warp there, until the last point,
			// then moves on to the player approach.
			if (m_Index < m_RelayPoints.Count - 1)
			{
				m_Index += 1;
				m_CurState = State.中継点移動開始;
				return;
			}

			m_CurState = State.プレイヤー追跡開始;
		}

		/// <summary>
		/// Virtual so a subclass can replace this warp; EnemyChaseDerive_Zigzag_Teleportaion skips
		/// it.
		/// </summary>
		public virtual void StartApproach(NavMeshAgent agent, Animator anim)
		{
			EnemyWarpAroundPlayer.Warp(agent);
			m_CurState = State.プレイヤー追跡中;
		}
	}
}
