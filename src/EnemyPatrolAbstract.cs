using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 巡回アブストラクトクラス
	/// One Execute cycle walks to one target: it ends on arrival (the next target is chosen for
	/// the next cycle) or as soon as the player is found (the same target is kept).
	/// </summary>
	public abstract class EnemyPatrolAbstract
	{
		public enum State
		{
			巡回開始,
			巡回中,
		}

		public State m_CurState;

		/// <summary>巡回先配列</summary>
		protected Transform[] m_TargetArray;

		/// <summary>現在の巡回先のインデックス</summary>
		protected int m_Index;

		/// <summary>到着とみなす距離(二乗値)</summary>
		private const float m_SqrArriveDist = 1f;

		public EnemyPatrolAbstract(Transform[] targetArray)
		{
			ChangeTargetArray(targetArray);
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="found">プレイヤーを発見したか(真なら巡回を終了する)</param>
		/// <returns>巡回先に到着したか、発見により終了したらtrueを返す</returns>
		public bool Execute(NavMeshAgent agent, Animator anim, int hash, bool found)
		{
			switch (m_CurState)
			{
				case State.巡回開始:
					Start(agent, anim, hash);

					// Checked after Start, so a sighting ends the patrol on the first frame.
					if (found) return Exit(anim, false);
					break;

				case State.巡回中:
					// アニメーターにパラメーター送信(足が動くモーション)
					EnemyMoveBlendTreeController.SetFloat(agent, anim);

					// 発見したら巡回先はそのままで終了
					if (found) return Exit(anim, false);

					// 到着したら次の巡回先へ
					if (Arrive(agent)) return Exit(anim, true);
					break;
			}

			return false;
		}

		public virtual void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			// While layer 0 is mid-transition, return without advancing, so the next frame retries.
			if (anim.IsInTransition(0)) return;

			if (agent.isStopped) agent.isStopped = false;
			agent.SetDestination(m_TargetArray[m_Index].position);

			// Cross-fade only when this clip isn't already playing, so it isn't restarted.
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);

			m_CurState = State.巡回中;
		}

		private bool Arrive(NavMeshAgent agent)
		{
			return Vector3.SqrMagnitude(agent.destination - agent.transform.position) <= m_SqrArriveDist;
		}

		/// <summary>
		/// 次の巡回先のインデックスを返す
		/// </summary>
		protected abstract int NextIndex();

		/// <summary>
		/// 終了
		/// </summary>
		/// <param name="arrived">到着したか(真なら次の巡回先に進める。外からの中断は偽)</param>
		public bool Exit(Animator anim, bool arrived)
		{
			if (anim.speed != 1f) anim.speed = 1f;

			if (arrived) m_Index = NextIndex();

			m_CurState = State.巡回開始;

			return true;
		}

		public bool Exit(Animator anim)
		{
			return Exit(anim, false);
		}

		/// <summary>
		/// 巡回先を入れ替え、最初の巡回先からやり直す
		/// </summary>
		public void ChangeTargetArray(Transform[] targetArray)
		{
			m_TargetArray = targetArray;
			m_Index = 0;

			// A patrol under way sets its destination again from the new array.
			m_CurState = State.巡回開始;
		}
	}
}
