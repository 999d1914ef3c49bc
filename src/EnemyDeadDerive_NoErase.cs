/*
 * Death sequence that picks one death clip at random, plays it, spreads blood and finishes without
 * removing the enemy from the scene. The three Execute overloads share this flow but forward to
 * the matching StartFallDown. The animator-only overload finishes as soon as the clip ends, with
 * no blood.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyDeadDerive_NoErase : EnemyDeadAbstract
	{
		/// <summary>
		/// Animator state hash of the chosen death clip, used both to start it and to detect its
		/// end.
		/// </summary>
		public int m_Hash;

		public EnemyDeadDerive_NoErase(params int[] hashArray)
		=> Init(hashArray);

		public override void Init(params int[] hashArray)
		{
			// With int bounds, Random.Range excludes the upper bound, so any index from 0 to
			// Length-1 can come up. An empty array makes the indexing throw.
			int random = Random.Range(0, hashArray.Length);
			m_Hash = hashArray[random];
			// Called with no arguments because the base version only resets the state.
			base.Init();
		}

		public override bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		{
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(agent, anim, m_Hash, fallDownHash, attack, enemyName, enemyId, damageReceiver);
					break;

				case State.転倒中:
					FallDown(anim, m_Hash);
					break;

				case State.転倒終了:
					ExitFallDown();
					break;

				case State.血だまり:
					Bleed(agent.transform);
					// Blood and finishing happen in the same call, so the 待機 state set by Bleed is
					// never acted on.
					return Exit(damageReceiver);
			}

			return false;
		}

		public override bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, EnemyDamageReceiverAbstract damageReceiver)
		{
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(agent, anim, m_Hash, fallDownHash, attack, enemyName, damageReceiver);
					break;

				case State.転倒中:
					FallDown(anim, m_Hash);
					break;

				case State.転倒終了:
					ExitFallDown();
					break;

				case State.血だまり:
					Bleed(agent.transform);
					return Exit(damageReceiver);
			}

			return false;
		}

		public override bool Execute(Animator anim, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		{
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(anim, m_Hash, attack, enemyName, enemyId, damageReceiver);
					break;

				case State.転倒中:
					FallDown(anim, m_Hash);
					break;

				case State.転倒終了:
					// Ends the death as soon as the clip completes.
					return Exit(damageReceiver);
			}

			return false;
		}
	}
}
