/*
 * Frame-stepped appearance sequence for a summoned minion. It hides the mesh, stops the
 * NavMeshAgent, plays the given animation and, if needed, moves the minion away from the player.
 * It then plays the particle effect, waits at least 5 seconds until the particles have stopped,
 * shows the mesh, and stops the particles. Execute returns true once at the end and resets to the
 * start, and ImmediateAppearance jumps straight to the show step.
 */
namespace ZaldaLia
{
	using UnityEngine;
	using UnityEngine.AI;


	/// <summary>
	/// 雑魚召還アブストラクト
	/// </summary>
	public abstract class EnemySummonedAbstract
	{
		private enum State
		{
			/// <summary>初期化（座標指定等々）</summary>
			初期化,
			パーティクル,
			待機,
			出現,
			終了,
		}


		private State m_CurState;
		private float m_Time;
		const int m_WaitTime = 5;


		public EnemySummonedAbstract()
		{
			m_CurState = State.初期化;
			m_Time = 0f;
		}


		/// <summary>
		/// Only one step runs per call, so a full sequence takes at least five calls plus the wait.
		/// The same arguments should be passed each time, because each step uses different ones.
		/// </summary>
		public bool Execute(NavMeshAgent agent, Animator anim, int hash, SkinnedMeshRenderer skin, ParticleSystem particle)
		{
			switch (m_CurState)
			{
				case State.初期化:

					Init(agent, anim, hash, skin);

					break;

				case State.パーティクル:

					StartParticle(particle);

					break;

				case State.待機:

					Wait(particle);

					break;

				case State.出現:

					Appearance(skin);

					break;

				case State.終了:

					return Exit(particle);
			}
			return false;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init(NavMeshAgent agent, Animator anim, int hash, SkinnedMeshRenderer skin)
		{
			// マテリアルのしきい値を調整
			skin.material.SetFloat("_Threshold", 0f);
			// スキンレンジャー非表示
			skin.enabled = false;

			if (!agent.isStopped)
				agent.isStopped = true;
			// Stopping and clearing the path keeps the agent from walking while the effect plays.
			agent.ResetPath();
			anim.Play(hash);


			m_Time = 0f;

			// 出現位置が足元にめり込んでいるケースがある上に、柱を通過する事があるので位置を調整する
			if (SearchPos(agent.transform, out Vector3 pos))
			{
				agent.transform.position = pos;
			}

			m_CurState = State.パーティクル;
		}

		private bool SearchPos(Transform enemyObj, out Vector3 pos)
		{
			pos = default;

			// 足元に埋まっていないか、十分に遠かったら
			if (Vector3.SqrMagnitude(enemyObj.position - PlayerManager.m_GroundPos) >= 25f)
			{
				pos = enemyObj.position;
				return true;
			}

			// Points 5 units ahead, behind, right and left are tried in that order, each snapped
			// to the NavMesh within 5 units using all areas (-1). The first hit wins; if all four
			// fail, the position is left unchanged.
			var distance = 5f;

			// 前方をチェック
			if (NavMesh.SamplePosition(enemyObj.position + enemyObj.forward * distance, out NavMeshHit hit, distance, -1))
			{
				pos = hit.position;
				return true;
			}
			// 後方をチェック
			if (NavMesh.SamplePosition(enemyObj.position - enemyObj.forward * distance, out hit, distance, -1))
			{
				pos = hit.position;
				return true;
			}
			// 右方をチェック
			if (NavMesh.SamplePosition(enemyObj.position + enemyObj.right * distance, out hit, distance, -1))
			{
				pos = hit.position;
				return true;
			}
			// 左方をチェック
			if (NavMesh.SamplePosition(enemyObj.position - enemyObj.right * distance, out hit, distance, -1))
			{
				pos = hit.position;
				return true;
			}
			return false;
		}


		private void StartParticle(ParticleSystem particle)
		{
			particle.Play();

			m_CurState = State.待機;
		}

		private void Wait(ParticleSystem particle)
		{
			m_Time += Time.deltaTime;

			// Both conditions are needed: 5 seconds must have elapsed and the particle system must
			// report stopped. A looping effect would therefore keep the minion hidden.
			if ((m_Time >= m_WaitTime) && particle.isStopped)
			{
				m_CurState = State.出現;
			}
		}

		private void Appearance(SkinnedMeshRenderer skin)
		{
			skin.enabled = true;

			m_CurState = State.終了;
		}

		private bool Exit(ParticleSystem particle)
		{
			particle.Stop();

			m_CurState = State.初期化;
			return true;
		}

		/// <summary>
		/// Skips to showing the mesh on the next Execute. The init step and its agent, material and
		/// position changes are skipped too.
		/// </summary>
		public void ImmediateAppearance()
		{
			m_CurState = State.出現;
		}
	}

	/// <summary>
	/// 派生クラス
	/// </summary>
	public class EnemySummonedDerive : EnemySummonedAbstract
	{
	}
}
