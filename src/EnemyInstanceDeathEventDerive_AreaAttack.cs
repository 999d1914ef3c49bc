using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 即死イベント派生クラス：範囲攻撃
	/// The attack motion plays for the given seconds; then the player dies unless standing on the
	/// safe ground, and the matching event runs.
	/// </summary>
	public class EnemyInstanceDeathEventDerive_AreaAttack : EnemyInstanceDeathEventAbstract
	{
		/// <summary>攻撃モーションのハッシュ値</summary>
		private int m_Hash;

		/// <summary>発動までの時間(秒)</summary>
		private int m_Time;

		/// <summary>経過時間カウンタ</summary>
		private float m_TimeCounter;

		/// <summary>生存可能な地面</summary>
		private GameObject m_AliveGround;

		/// <summary>プレイヤー死亡イベント</summary>
		private GameEventController m_PlayerDeadEvent;

		/// <summary>プレイヤー生存イベント</summary>
		private GameEventController m_PlayerAliveEvent;

		public EnemyInstanceDeathEventDerive_AreaAttack(string animName, int time, GameObject aliveGround, GameEventController playerDeadEvent, GameEventController playerAliveEvent)
		{
			m_Hash = Animator.StringToHash(animName);
			m_Time = time;
			m_AliveGround = aliveGround;
			m_PlayerDeadEvent = playerDeadEvent;
			m_PlayerAliveEvent = playerAliveEvent;
		}

		public override bool Execute(NavMeshAgent agent, Animator anim)
		{
			switch (m_CurState)
			{
				case State.開始:
					// While layer 0 is mid-transition, the start is tried again next frame.
					if (anim.IsInTransition(0)) break;

					anim.CrossFade(m_Hash, 0.1f);
					m_TimeCounter = 0f;
					m_CurState = State.発動待ち;
					break;

				case State.発動待ち:
					m_TimeCounter += Time.deltaTime;
					if (m_TimeCounter >= m_Time) m_CurState = State.判定;
					break;

				case State.判定:
					// 生存可能な地面の上にいれば生存、それ以外は死亡
					GameEventController gameEvent = PlayerManager.m_Ground == m_AliveGround ? m_PlayerAliveEvent : m_PlayerDeadEvent;
					gameEvent.StartCoroutine(gameEvent.Execute());

					return Exit();
			}

			return false;
		}
	}
}
