/*
 * Death sequence that, after the fall and blood, waits, dissolves the enemy's material and then
 * deactivates the enemy. It extends NoErase with the 待機, 消滅開始 and 消滅終了 steps. Wait counts ten
 * seconds, Extinction raises the shader's _Threshold, and Exit hides the GameObject, removes the
 * damage receiver and resets the state so the same instance can run again.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyDeadDerive_Erase : EnemyDeadDerive_NoErase
	{
		/// <summary>
		/// Dissolve progress written to _Threshold, rising from 0 until it reaches at least 1.
		/// </summary>
		float m_Threshold;
		/// <summary>
		/// Seconds spent in 待機 since the blood step.
		/// </summary>
		private float m_EraseTimeCounter;
		private SkinnedMeshRenderer m_Skin;

		public EnemyDeadDerive_Erase(SkinnedMeshRenderer skin, params int[] hashArray)
		: base(hashArray)
		{
			m_Threshold = 0;
			m_EraseTimeCounter = 0;
			m_Skin = skin;
		}

		//死亡時処理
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
					// Unlike NoErase, the blood step does not end the death; Bleed moves on to 待機.
					Bleed(agent.transform);
					break;

				case State.待機:
					Wait();
					break;

				case State.消滅開始:
					Extinction();
					break;

				case State.消滅終了:
					return Exit(agent.gameObject, damageReceiver);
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
					break;

				case State.待機:
					Wait();
					break;

				case State.消滅開始:
					Extinction();
					break;

				case State.消滅終了:
					return Exit(agent.gameObject, damageReceiver);
			}

			return false;
		}

		public override void StartFallDown(NavMeshAgent agent, Animator anim, int hash, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		{
			// The counters are reset at each fall start, so a reused instance waits and dissolves
			// from zero again.
			m_Threshold = 0;
			m_EraseTimeCounter = 0;
			// Only this overload enables the DISSOLVE keyword, and it does so on sharedMaterial.
			m_Skin.sharedMaterial.EnableKeyword("DISSOLVE");
			base.StartFallDown(agent, anim, hash, fallDownHash, attack, enemyName, enemyId, damageReceiver);
		}

		/// <summary>
		/// This overload resets the counters but does not enable DISSOLVE.
		/// </summary>
		public override void StartFallDown(NavMeshAgent agent, Animator anim, int hash, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, EnemyDamageReceiverAbstract damageReceiver)
		{
			m_Threshold = 0;
			m_EraseTimeCounter = 0;
			base.StartFallDown(agent, anim, hash, fallDownHash, attack, enemyName, damageReceiver);
		}

		private void Wait()
		{
			m_EraseTimeCounter += Time.deltaTime;
			// Sums deltaTime, so the wait is ten seconds at any frame rate.
			if (m_EraseTimeCounter >= 10f)
			{
				m_CurState = State.消滅開始;
			}
		}

		//透過再生
		private void Extinction()
		{
			// Rising by 0.2 per second, the value goes from 0 to 1 in about five seconds.
			m_Threshold += Time.deltaTime * 0.2f;

			// Uses .material, the renderer's own material instance, so only this enemy's threshold
			// changes.
			m_Skin.material.SetFloat("_Threshold", m_Threshold);

			if (m_Threshold >= 1)
			{
				m_CurState = State.消滅終了;
			}
		}

		private bool Exit(GameObject enemy, EnemyDamageReceiverAbstract damageReceiver)
		{
			// Deactivates rather than destroys. State goes back to 転倒開始 so the next death starts
			// from the beginning.
			enemy.SetActive(false);
			EnemyDamageReceiverContainer.instance.RemoveFromCloneList(damageReceiver);
			m_CurState = State.転倒開始;
			return true;
		}
	}
}
