/*
 * Base of the instant-death event steps. A derived Execute walks through 開始, 発動待ち and 判定.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 即死イベントアブストラクトクラス
	/// </summary>
	public abstract class EnemyInstanceDeathEventAbstract
	{
		public enum State
		{
			開始,
			発動待ち,
			判定,
		}

		public State m_CurState;

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns>即死判定を終えたらtrueを返す</returns>
		public abstract bool Execute(NavMeshAgent agent, Animator anim);

		/// <summary>
		/// Resets to 開始 so the next event starts fresh. It returns true for the derived Execute to
		/// pass on.
		/// </summary>
		public bool Exit()
		{
			m_CurState = State.開始;
			return true;
		}
	}
}
