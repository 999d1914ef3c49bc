/*
 * Base of the landing steps. It holds the landing point and a two-step state that Exit resets to
 * 着地開始.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 着地アブストラクトクラス
	/// </summary>
	public abstract class EnemyLandingAbstract
	{
		public enum State
		{
			着地開始,
			降下中,
		}

		public State m_CurState;

		/// <summary>着地点</summary>
		protected Transform m_Target;

		/// <summary>
		/// The landing point is a Transform, so its position is read at each use and not fixed
		/// here.
		/// </summary>
		public EnemyLandingAbstract(Transform target)
		{
			m_Target = target;
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns>着地したらtrueを返す</returns>
		public abstract bool Execute(NavMeshAgent agent, Animator anim);

		public bool Exit()
		{
			m_CurState = State.着地開始;
			return true;
		}
	}
}
