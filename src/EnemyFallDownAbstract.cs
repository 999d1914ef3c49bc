/*
 * Shared knock-down state machine. StartFallDown stops the agent and fades into the fall clip.
 * FallDown waits for that clip to finish and moves to whatever next state the caller names. Exit
 * resets to 転倒開始 and reports completion. Random decides whether a fall happens, using a per-enemy
 * percentage that Init reads.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public abstract class EnemyFallDownAbstract
	{
		public enum State
		{
			転倒開始,
			転倒中,
			気絶,
			起立開始,
			起立動作中,
			終了,
		}

		public EnemyFallDownAbstract.State m_CurState;
		private int m_Percent;

		public virtual void Init(EnemyName enemyName)
		{
			m_Percent = EnemyBaseData.GetFallDownPercent(enemyName);
			m_CurState = State.転倒開始;
		}

		//転倒処理
		public virtual bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash)
		=> false;

		//復帰付転倒処理
		public virtual bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, int standUpHash)
		=> false;

		//転倒の開始
		public virtual void StartFallDown(NavMeshAgent agent, Animator anim, int fallDownHash)
		{
			// While layer 0 is in a transition, this returns and the state stays 転倒開始, so the call
			// repeats on the next step.
			if (anim.IsInTransition(0)) { return; }
			if (agent.isStopped == false) { agent.isStopped = true; }
			agent.ResetPath();

			anim.CrossFade(fallDownHash, 0.1f);
			m_CurState = State.転倒中;
		}

		//転倒中
		public void FallDown(Animator anim, int fallDownHash, State nextState)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);

			// Both conditions must hold: the fall clip is current on layer 0 and has reached
			// normalizedTime 1.
			if (info.shortNameHash == fallDownHash && info.normalizedTime >= 1f)
			{
				m_CurState = nextState;
			}
		}

		public bool Exit()
		{
			m_CurState = State.転倒開始;
			return true;
		}

		/// <summary>
		/// The roll is 0 to 99 and is compared with &lt;=; for example, m_Percent 30 succeeds on
		/// rolls 0 through 30.
		/// </summary>
		public bool Random()
		{
			int num = UnityEngine.Random.Range(0, 100);
			return num <= m_Percent;
		}
	}
}
