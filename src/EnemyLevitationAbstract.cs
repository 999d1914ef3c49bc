using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 空中浮遊アブストラクトクラス
	/// The body floats off the NavMesh, so the agent is switched off and the transform is moved
	/// directly; the landing switches the agent on again.
	/// </summary>
	public abstract class EnemyLevitationAbstract
	{
		public enum State
		{
			浮遊開始,
			浮遊中,
		}

		public State m_CurState;

		/// <summary>
		/// 線形補間速度: one leg takes 1 / m_Speed seconds, whatever its length.
		/// </summary>
		protected float m_Speed;

		/// <summary>浮遊移動先配列</summary>
		protected Transform[] m_TargetArray;

		/// <summary>現在の移動先のインデックス</summary>
		protected int m_Index;

		public EnemyLevitationAbstract(float speed, Transform[] targetArray)
		{
			m_Speed = speed;
			ChangeTargetArray(targetArray);
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns>移動先に着いたらtrueを返す</returns>
		public abstract bool Execute(NavMeshAgent agent, Animator anim);

		/// <summary>
		/// Reset so the next Execute starts a new leg from where the body is.
		/// </summary>
		public bool Exit()
		{
			m_CurState = State.浮遊開始;
			return true;
		}

		/// <summary>
		/// 移動先を入れ替え、最初の移動先からやり直す
		/// </summary>
		public void ChangeTargetArray(Transform[] targetArray)
		{
			m_TargetArray = targetArray;
			m_Index = 0;
			m_CurState = State.浮遊開始;
		}

		public void ChangeSpeed(float speed)
		{
			m_Speed = speed;
		}
	}
}
