/*
 * Moves the body in a straight line from where it is when the landing starts to the landing point,
 * over about one second. It then switches the NavMesh agent back on and places it on that point.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 着地派生クラス：着地点まで降りて、NavMesh上の移動に戻す
	/// </summary>
	public class EnemyLandingDerive : EnemyLandingAbstract
	{
		/// <summary>降下の線形補間速度(1秒で着地)</summary>
		private const float m_Speed = 1f;

		/// <summary>降下開始位置</summary>
		private Vector3 m_Origin;

		/// <summary>線形補間用経過時間</summary>
		private float m_TimeForLerp;

		public EnemyLandingDerive(Transform target) : base(target)
		{
		}

		public override bool Execute(NavMeshAgent agent, Animator anim)
		{
			switch (m_CurState)
			{
				case State.着地開始:
					Start(agent, anim);
					break;

				case State.降下中:
					// At 60 frames per second this adds about 1/60 per frame, so it reaches 1
					// after about one second. Vector3.Lerp clamps the value, so the last frame
					// lands exactly on the target.
					m_TimeForLerp += Time.deltaTime * m_Speed;
					agent.transform.position = Vector3.Lerp(m_Origin, m_Target.position, m_TimeForLerp);

					if (m_TimeForLerp >= 1f)
					{
						// 地上の移動に戻す
						// The agent is switched on again and placed on the landing point, so it
						// goes on from there.
						if (agent.enabled == false) agent.enabled = true;
						// Warp puts the agent on the landing point so its path-following starts
						// from there.
						agent.Warp(m_Target.position);

						return Exit();
					}
					break;
			}

			return false;
		}

		private void Start(NavMeshAgent agent, Animator anim)
		{
			// During a transition on layer 0 nothing is set, so the next call retries.
			if (anim.IsInTransition(0)) return;

			// 降下中は待機モーション
			int hash = EnemyAnimationHashContainer.instance.m_IdleHash;
			// The idle cross-fade runs only when idle is not already playing, so it does not
			// restart that motion.
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);

			// The origin is taken once, so each frame interpolates from the fixed start point and
			// not from the moving body.
			m_Origin = agent.transform.position;
			m_TimeForLerp = 0f;

			m_CurState = State.降下中;
		}
	}
}
