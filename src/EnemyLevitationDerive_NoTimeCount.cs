/*
 * Moves the body from its current position to one target per cycle, with the NavMesh agent
 * switched off. It returns true on arrival and points the index at the next target, wrapping to
 * the first. Each new cycle starts again from wherever the body is.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 空中浮遊派生クラス：移動先を順に巡り、着いたらすぐ終了する(滞空時間の計測なし)
	/// </summary>
	public class EnemyLevitationDerive_NoTimeCount : EnemyLevitationAbstract
	{
		/// <summary>移動開始位置</summary>
		private Vector3 m_Origin;

		/// <summary>線形補間用経過時間</summary>
		private float m_TimeForLerp;

		public EnemyLevitationDerive_NoTimeCount(float speed, Transform[] targetArray) : base(speed, targetArray)
		{
		}

		public override bool Execute(NavMeshAgent agent, Animator anim)
		{
			switch (m_CurState)
			{
				// Until Start gets past a transition on layer 0, the state stays at 浮遊開始.
				case State.浮遊開始:
					Start(agent, anim);
					break;

				case State.浮遊中:
					if (Levitate(agent.transform))
					{
						// 次の移動先へ
						m_Index = (m_Index + 1) % m_TargetArray.Length;
						// Exit resets the state, so the next Execute starts a new leg from this
						// target.
						return Exit();
					}
					break;
			}

			return false;
		}

		private void Start(NavMeshAgent agent, Animator anim)
		{
			if (anim.IsInTransition(0)) return;

			// 地上の移動を止めて、浮かせる
			if (agent.enabled) agent.enabled = false;

			// 浮遊中は待機モーション
			int hash = EnemyAnimationHashContainer.instance.m_IdleHash;
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);

			// The start point is fixed for the whole leg, so a later target change does not move
			// the origin.
			m_Origin = agent.transform.position;
			m_TimeForLerp = 0f;

			m_CurState = State.浮遊中;
		}

		/// <returns>移動先に着いたらtrueを返す</returns>
		private bool Levitate(Transform enemy)
		{
			// For example, with a speed of 0.5 the value reaches 1 after about two seconds of
			// frames.
			m_TimeForLerp += Time.deltaTime * m_Speed;

			// Vector3.Lerp clamps time to 0..1, so the last step lands exactly on the target.
			enemy.position = Vector3.Lerp(m_Origin, m_TargetArray[m_Index].position, m_TimeForLerp);

			// true is returned on the first frame the value reaches 1, when the body is already on
			// the target.
			return m_TimeForLerp >= 1f;
		}
	}
}
