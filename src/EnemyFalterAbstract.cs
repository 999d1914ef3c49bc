using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 怯みアブストラクトクラス
	/// </summary>
	public abstract class EnemyFalterAbstract
	{
		public enum State
		{
			怯み開始,
			怯み中,
			終了,
		}

		public State m_CurState;

		/// <summary>
		/// Chance in percent, from the base data for this enemy name, used by Random.
		/// </summary>
		private int m_Percent;

		public virtual void Init(EnemyName enemyName)
		{
			m_Percent = EnemyBaseData.GetFalterPercent(enemyName);
			m_CurState = State.怯み開始;
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns>怯みモーションが終わったらtrueを返す</returns>
		public abstract bool Execute(NavMeshAgent agent, Animator anim, int falterHash);

		//怯みの開始
		public virtual void Start(NavMeshAgent agent, Animator anim, int falterHash)
		{
			// Returning during a transition keeps the state at 怯み開始, so the step is tried again.
			if (anim.IsInTransition(0)) return;

			if (agent.isStopped == false) agent.isStopped = true;
			agent.ResetPath();

			// 被弾方向をブレンドツリーに渡す
			EnemyFalterBlendTreeController.SetParameter(anim);

			// Always cross-fades, so a flinch during a flinch starts the motion again.
			anim.CrossFade(falterHash, 0.1f);
			if (anim.speed != 1f) anim.speed = 1f;

			m_CurState = State.怯み中;
		}

		/// <summary>
		/// Reset so the next flinch starts from the beginning; always true.
		/// </summary>
		public bool Exit()
		{
			m_CurState = State.怯み開始;
			return true;
		}

		/// <summary>
		/// 怯み判定: 0 never flinches, 100 always does.
		/// </summary>
		public bool Random()
		{
			return UnityEngine.Random.Range(0, 100) < m_Percent;
		}
	}
}
