/*
 * Boss death that plays a randomly chosen death clip and leaves blood, with no stand-up or erase
 * step. Its own StartFallDown grants rewards, counts the defeat, sets the boss's flag through
 * BitCalculator.FlagChange and removes the damage receiver at the start. The inherited FallDown,
 * ExitFallDown and Bleed then run, and the 血だまり step calls Exit, which removes the receiver again
 * and returns true.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// ボスはアニメーションで復帰するため、ここでは復帰アニメ―ションは行わない。
	/// </summary>
	public class EnemyDeadDerive_Boss_Animation : EnemyDeadDerive_NoErase
	{
		public EnemyDeadDerive_Boss_Animation(params int[] hashArray)
		: base(hashArray) => Init(hashArray);

		public override bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, Flag flag, EnemyDamageReceiverAbstract receiver)
		{
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(agent, anim, attack, enemyName, flag, receiver);
					break;

				case State.転倒中:
					FallDown(anim, m_Hash);
					break;

				case State.転倒終了:
					ExitFallDown();
					break;

				case State.血だまり:
					Bleed(agent.transform);
					return Exit(receiver);
			}

			return false;
		}

		private void StartFallDown(NavMeshAgent agent, Animator anim, EnemyAttackAbstract attack, EnemyName enemyName, Flag flag, EnemyDamageReceiverAbstract receiver)
		{
			// Unlike the base versions, this always cross-fades to m_Hash without checking a
			// finished fall-down clip, and it calls attack.Exit rather than attack.Dead.
			if (anim.IsInTransition(0)) { return; }

			if (agent.isStopped == false)
			{
				agent.isStopped = true;
			}

			agent.ResetPath();
			anim.CrossFade(m_Hash, 0.1f);
			attack.Exit();
			GetMoneyFromEnemy.GetMoney(enemyName);
			EnemyDefeatCounter.CountUp();
			BitCalculator.FlagChange(flag);
			EnemyDamageReceiverContainer.instance.RemoveFromCloneList(receiver);
			m_CurState = State.転倒中;
		}
	}
}
