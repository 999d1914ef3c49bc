/*
 * Shared death sequence for enemies, run as a state machine over State. The fall-down start stops
 * the agent, ends the attack, grants money and counts the defeat; some overloads also record the
 * enemy in the current scene's destroyed-enemy data. Later helpers wait for the death clip, spread
 * blood and finish. The Execute overloads here return false, and subclasses override the one that
 * matches the data their enemy has. Init resets to 転倒開始, and each helper moves m_CurState to the
 * next step that the subclass Execute switches on.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public abstract class EnemyDeadAbstract
	{
		public EnemyDeadAbstract.State m_CurState;

		public enum State
		{
			転倒開始,
			転倒中,
			転倒終了,
			血だまり,
			待機,
			消滅開始,
			消滅終了,
		}

		/// <summary>
		/// The hash array is not used at this level; subclasses pick a death clip from it before
		/// calling this.
		/// </summary>
		public virtual void Init(params int[] hashArray)
		=> m_CurState = State.転倒開始;

		/// <summary>
		/// Default overloads report the death as unfinished.
		/// </summary>
		public virtual bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		=> false;

		public virtual bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, EnemyDamageReceiverAbstract damageReceiver)
		=> false;

		public virtual bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, Flag flag, EnemyDamageReceiverAbstract receiver)
		=> false;

		public virtual bool Execute(Animator anim, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		=> false;

		public virtual bool Execute(EnemyName enemyName, Flag flag)
		=> false;

		public virtual void StartFallDown(NavMeshAgent agent, Animator anim, int hash, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		{
			// While layer 0 is mid-transition, this returns with the state unchanged, so the whole
			// step is tried again on a later call. Rewards and counting run only on the call that
			// gets past this check, and only once, because the state then changes.
			if (anim.IsInTransition(0)) { return; }
			if (agent.isStopped == false) { agent.isStopped = true; }
			agent.ResetPath();
			attack.Dead();
			GetMoneyFromEnemy.GetMoney(enemyName);
			EnemyDefeatCounter.CountUp();
			FlagHandler(enemyId);

			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			// If the fall-down clip is already current and has played to the end (normalizedTime
			// at least 1), the death clip is skipped and blood comes next. Otherwise the death
			// clip fades in over 0.1, and 転倒中 waits for it to finish.
			if (info.shortNameHash == fallDownHash && info.normalizedTime >= 1f)
			{
				m_CurState = State.血だまり;
			}
			else
			{
				anim.CrossFade(hash, 0.1f);
				m_CurState = State.転倒中;
			}
		}

		/// <summary>
		/// Same flow as the overload above, but without recording the enemy id in the scene data.
		/// </summary>
		public virtual void StartFallDown(NavMeshAgent agent, Animator anim, int hash, int fallDownHash, EnemyAttackAbstract attack, EnemyName enemyName, EnemyDamageReceiverAbstract damageReceiver)
		{
			if (anim.IsInTransition(0)) { return; }
			if (agent.isStopped == false) { agent.isStopped = true; }
			agent.ResetPath();
			attack.Dead();
			GetMoneyFromEnemy.GetMoney(enemyName);
			EnemyDefeatCounter.CountUp();

			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.shortNameHash == fallDownHash && info.normalizedTime >= 1f)
			{
				m_CurState = State.血だまり;
			}
			else
			{
				anim.CrossFade(hash, 0.1f);
				m_CurState = State.転倒中;
			}
		}

		/// <summary>
		/// Version for enemies without a NavMeshAgent. It always cross-fades to the death clip and
		/// does not check for a finished fall-down clip.
		/// </summary>
		public virtual void StartFallDown(Animator anim, int hash, EnemyAttackAbstract attack, EnemyName enemyName, int enemyId, EnemyDamageReceiverAbstract damageReceiver)
		{
			if (anim.IsInTransition(0)) { return; }
			anim.CrossFade(hash, 0.1f);
			attack.Dead();
			GetMoneyFromEnemy.GetMoney(enemyName);
			EnemyDefeatCounter.CountUp();
			FlagHandler(enemyId);
			m_CurState = State.転倒中;
		}

		/// <summary>
		/// BitCalculator turns the enemy id into an array index and a bit value for the current
		/// scene's entry. OR-ing keeps bits already set by earlier kills, so a repeat kill changes
		/// nothing.
		/// </summary>
		private void FlagHandler(int enemyId)
		{
			SceneName sceneName = GManager.instance.m_GameData.m_CurScene;
			int index = BitCalculator.GetIndex(enemyId);
			int bit = BitCalculator.GetBit(enemyId);
			GManager.instance.m_GameData.m_EnemyDestroy[(int)sceneName].m_DataArray[index] |= bit;
		}

		//転倒中に行う処理
		public void FallDown(Animator anim, int hash)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			// Compares against the hash the death clip was started with. The state stays 転倒中 until
			// that clip is current on layer 0 and reaches normalizedTime 1.
			if (info.shortNameHash == hash && info.normalizedTime >= 1f)
			{
				m_CurState = State.転倒終了;
			}
		}

		//転倒終了時に処理
		public void ExitFallDown()
		{
			m_CurState = State.血だまり;
		}

		//血を広げる
		public void Bleed(Transform enemy)
		{
			// The effect spawns 0.01 units above the enemy's position. Subclasses that end at this
			// step return right after the call, so 待機 is never used by them.
			Vector3 effectPos = enemy.position + Vector3.up * 0.01f;
			ParticleSystemContainer.instance.SpreadingBlood(effectPos);
			m_CurState = State.待機;
		}

		public bool Exit(EnemyDamageReceiverAbstract damageReceiver)
		{
			// Removes the receiver from the container's list and always reports the death as
			// finished.
			EnemyDamageReceiverContainer.instance.RemoveFromCloneList(damageReceiver);
			return true;
		}
	}
}
