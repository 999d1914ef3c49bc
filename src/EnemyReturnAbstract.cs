using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 帰還アブストラクトクラス
	/// </summary>
	public abstract class EnemyReturnAbstract
	{
		public enum State
		{
			帰還開始,
			帰還中,
		}

		public State m_CurState;

		public EnemyReturnAbstract() { Init(); }

		public void Init()
		{
			m_CurState = State.帰還開始;
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="home">帰還先</param>
		/// <returns>帰還先に到着したらtrueを返す</returns>
		public abstract bool Execute(Transform home, NavMeshAgent agent, Animator anim, int hash);

		public virtual void Start(Transform home, NavMeshAgent agent, Animator anim, int hash)
		{
			// While layer 0 is mid-transition, return without advancing, so the next frame retries.
			if (anim.IsInTransition(0)) return;

			if (agent.isStopped) agent.isStopped = false;
			agent.SetDestination(home.position);

			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);
			if (anim.speed != 1f) anim.speed = 1f;

			m_CurState = State.帰還中;
		}

		/// <summary>
		/// Always returns true, so Execute can return it directly to report completion.
		/// </summary>
		public bool Exit()
		{
			m_CurState = State.帰還開始;

			return true;
		}
	}
}
