/*
 * Drives a fall followed by recovery. The states run in order: fall start, falling motion, lying
 * fainted for a random whole number of seconds, stand-up start, stand-up motion, end. Each call
 * runs one step.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 転倒派生クラス：転倒し、気絶時間だけ倒れたまま、起き上がる
	/// </summary>
	public class EnemyFallDownDerive_StandUp : EnemyFallDownAbstract
	{
		/// <summary>気絶時間の範囲(秒)</summary>
		private EnemyBaseData.FaintingTimeRange m_FaintingTimeRange;

		/// <summary>今回の気絶時間(秒)</summary>
		private int m_FaintingTime;

		/// <summary>気絶経過時間</summary>
		private float m_TimeCounter;

		public EnemyFallDownDerive_StandUp(EnemyName enemyName)
		{
			Init(enemyName);
		}

		/// <summary>
		/// The fainting range is read here once per Init, and each new fall draws its own time from
		/// it.
		/// </summary>
		public override void Init(EnemyName enemyName)
		{
			m_FaintingTimeRange = EnemyBaseData.GetFaintingTimeRange(enemyName);
			base.Init(enemyName);
		}

		//復帰付転倒処理
		public override bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash, int standUpHash)
		{
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(agent, anim, fallDownHash);
					break;

				case State.転倒中:
					FallDown(anim, fallDownHash, State.気絶);
					break;

				case State.気絶:
					Faint();
					break;

				case State.起立開始:
					StartStandUp(anim, standUpHash);
					break;

				case State.起立動作中:
					StandUp(anim, standUpHash);
					break;

				case State.終了:
					return Exit();
			}

			return false;
		}

		public override void StartFallDown(NavMeshAgent agent, Animator anim, int fallDownHash)
		{
			// 気絶時間を決めて、カウンタを初期化
			// The int range leaves out its upper bound: (3, 6) lies for 3 to 5 seconds.
			m_FaintingTime = UnityEngine.Random.Range(m_FaintingTimeRange.m_Min, m_FaintingTimeRange.m_Max);
			// The counter is reset at every fall start, so a second fall counts its faint from
			// zero.
			m_TimeCounter = 0f;

			base.StartFallDown(agent, anim, fallDownHash);
		}

		//気絶中
		private void Faint()
		{
			m_TimeCounter += Time.deltaTime;

			// The float counter is compared with an int time. For example, with a time of 4, the
			// change comes on the first frame where the summed deltaTime reaches 4.0.
			if (m_TimeCounter >= m_FaintingTime)
			{
				m_CurState = State.起立開始;
			}
		}

		//起立の開始
		private void StartStandUp(Animator anim, int standUpHash)
		{
			// During a transition on layer 0 the state stays at 起立開始, so the next call tries
			// again.
			if (anim.IsInTransition(0)) return;

			anim.CrossFade(standUpHash, 0.1f);
			m_CurState = State.起立動作中;
		}

		//起立動作中
		private void StandUp(Animator anim, int standUpHash)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);

			// 起き上がりモーションが終わったら終了
			if (info.shortNameHash == standUpHash && info.normalizedTime >= 1f)
			{
				// The stand-up clip's normalizedTime reaching 1 means it has played to its end.
				m_CurState = State.終了;
			}
		}
	}
}
