/*
 * Idle behaviour for enemies, stepped once per frame. The base class holds a three-step state:
 * start, waiting, end. Start halts the NavMeshAgent and speed if one is given, and cross-fades to
 * the idle animation. Exit resets to the start and returns true. The subclasses decide when
 * waiting ends: only when forced, after a fixed time, after a random time, when the animation
 * finishes, or when the animation finishes and the agent is on the NavMesh. Execute returns true
 * on the frame the wait ends.
 */
namespace ZaldaLia
{
	using UnityEngine;
	using UnityEngine.AI;

	/// <summary>
	/// 待機アブストラクトクラス
	/// </summary>
	public abstract class EnemyWaitAbstract
	{
		/// <summary>
		/// 待機ステート列挙型
		/// </summary>
		public enum State
		{
			待機開始,
			待機中,
			待機終了,
		}

		/// <summary>現在の待機ステート</summary>
		public State m_CurState;

		public void Init()
		{
			m_CurState = State.待機開始;
		}

		public virtual void Init(int waitTime) { }

		public virtual void Init(int min, int max) { }

		/// <summary>
		/// Base overloads do nothing and return false; each subclass overrides only the overloads
		/// it uses.
		/// </summary>
		public virtual bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination) => false;
		public virtual bool Execute(Animator anim, int hash, bool forcedTermination) => false;

		/// <summary>
		/// While the animator is mid-transition, nothing happens and the state stays at start. The
		/// next Execute retries.
		/// </summary>
		public virtual void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			if (anim.IsInTransition(0)) return;

			if(!agent.isStopped)agent.isStopped = true;
			agent.ResetPath();

			// Speeds are reset to 1 so that a previous faster state such as a chase does not carry
			// into the idle.
			if (agent.speed != 1f) agent.speed = 1f;
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);			
			if (anim.speed != 1f) anim.speed = 1f;

			m_CurState = State.待機中;
		}

		public virtual void Start(Animator anim, int hash)
		{
			if (anim.IsInTransition(0)) return;
			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);			
			if (anim.speed != 1f) anim.speed = 1f;

			m_CurState = State.待機中;
		}

		/// <summary>
		/// Always returns true, so callers can use the result of Execute directly as a finished
		/// signal.
		/// </summary>
		public bool Exit()
		{
			m_CurState = State.待機開始;

			return true;
		}
	}

	/// <summary>
	/// 待機派生クラス③：リトライなし
	/// </summary>
	public class EnemyWaitDerive_WaitOnly : EnemyWaitAbstract
	{
		/// <summary>
		/// This wait never ends by itself; it ends only when forcedTermination is true. A forced
		/// call on the first frame still runs Start before exiting.
		/// </summary>
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(agent, anim, hash);
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else if (m_CurState == State.待機中)
			{
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else
			{
				return Exit();
			}

			return false;
		}

		public override bool Execute(Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(anim, hash);
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else if (m_CurState == State.待機中)
			{
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else
			{
				return Exit();
			}

			return false;
		}
	}

	/// <summary>
	/// 待機派生クラス①：固定秒数待機
	/// </summary>
	public class EnemyWaitDerive_WaitForFixedTime : EnemyWaitAbstract
	{
		/// <summary>
		/// Seconds accumulated since Start. It is compared with m_WaitTime, which is whole seconds.
		/// </summary>
		private float m_TimeCounter;
		public int m_WaitTime;


		public EnemyWaitDerive_WaitForFixedTime(int waitTime)
		{
			Init(waitTime);
		}

		/// <summary>
		/// This constructor sets nothing, so m_WaitTime stays 0 unless a subclass fills it, as the
		/// range variant does in Start.
		/// </summary>
		public EnemyWaitDerive_WaitForFixedTime(int min, int max)
		{

		}

		public override void Init(int waitTime)
		{
			m_WaitTime = waitTime;
		}

		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(agent, anim, hash);
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else if (m_CurState == State.待機中)
			{
				// Wait runs before the forced check, so a forced call still ends the wait even
				// when time is not up.
				Wait();
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else
			{
				return Exit();
			}

			return false;
		}

		public override bool Execute(Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(anim, hash);
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else if (m_CurState == State.待機中)
			{
				Wait();
				if (forcedTermination)
				{
					return Exit();
				}
			}
			else
			{
				return Exit();
			}

			return false;
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			// 経過時間カウンタを初期化し、
			m_TimeCounter = 0f;
			// 基底クラスの関数を呼び出し
			base.Start(agent, anim, hash);
		}
		public override void Start(Animator anim, int hash)
		{
			// 経過時間カウンタを初期化し、
			m_TimeCounter = 0f;
			// 基底クラスの関数を呼び出し
			base.Start(anim, hash);
		}

		/// <summary>
		/// Once the time is reached, the state becomes end, and the next Execute calls Exit and
		/// returns true.
		/// </summary>
		public void Wait()
		{
			// 経過時間を計測
			m_TimeCounter += Time.deltaTime;

			// 固定秒数を経過したら待機終了
			if (m_TimeCounter >= m_WaitTime)
			{
				m_CurState = State.待機終了;
			}
		}
	}

	/// <summary>
	/// 待機派生クラス②：範囲秒数内で待機
	/// </summary>
	public class EnemyWaitDerive_WaitForRangeTime : EnemyWaitDerive_WaitForFixedTime
	{
		private int m_Min;
		private int m_Max;

		/// <summary>
		/// The base constructor taking two arguments leaves the fixed time unset, and this class
		/// stores the bounds instead.
		/// </summary>
		public EnemyWaitDerive_WaitForRangeTime(int min, int max) : base(min, max)
		{
			Init(min, max);
		}

		public override void Init(int min, int max)
		{
			m_Min = min;
			m_Max = max;
		}

		/// <summary>
		/// A new time is picked on each start. The integer Random.Range excludes the maximum, so
		/// min 2 and max 5 gives 2, 3 or 4 seconds.
		/// </summary>
		public override void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			// ランダム時間を設定
			m_WaitTime = Random.Range(m_Min, m_Max);
			// 基底クラスの関数を呼び出し
			base.Start(agent, anim, hash);
		}

		public override void Start(Animator anim, int hash)
		{
			// ランダム時間を設定
			m_WaitTime = Random.Range(m_Min, m_Max);
			// 基底クラスの関数を呼び出し
			base.Start(anim, hash);
		}
	}

	/// <summary>
	/// 待機派生クラス④：アニメーション終了まで待機
	/// </summary>
	public class EnemyWaitDerive_WaitForAnimationExit : EnemyWaitAbstract
	{
		/// <summary>
		/// forcedTermination is ignored, and only the agent overload is overridden, so the
		/// animator-only Execute returns false from the base.
		/// </summary>
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(agent, anim, hash);
			}
			else if (m_CurState == State.待機中)
			{
				// アニメーション終了を待つ(終了後、待機終了ステートになる)
				Wait(anim, hash);
			}
			else
			{
				return Exit();
			}

			return false;
		}

		private void Wait(Animator anim, int hash)
		{
			var curState = anim.GetCurrentAnimatorStateInfo(0);

			// Checked only while the target animation is actually current. During a cross-fade,
			// another state's progress cannot end the wait.
			if(curState.shortNameHash == hash )
			{
				if (curState.normalizedTime >= 1f)
				{
					m_CurState = State.待機終了;
				}
			}
		}
	}

	/// <summary>
	/// 待機派生クラス⑤：アニメーション終了 + 地面に接地するまで待機
	/// </summary>
	public class EnemyWaitDerive_WaitForFallToGround : EnemyWaitAbstract
	{
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination)
		{
			if (m_CurState == State.待機開始)
			{
				Start(agent, anim, hash);
			}
			else if (m_CurState == State.待機中)
			{
				// アニメーション終了を待つ(終了後、待機終了ステートになる+NavMeshAgentの有効チェック)
				Wait(agent, anim, hash);
			}
			else
			{
				return Exit();
			}

			return false;
		}

		/// <summary>
		/// Unlike the base Start, the agent is not stopped, its path is not cleared and its speed
		/// is not reset, so it is left as it was while falling.
		/// </summary>
		public override void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			if (anim.IsInTransition(0)) return;

			if (anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hash) anim.CrossFade(hash, 0.1f);
			if (anim.speed != 1f) anim.speed = 1f;

			m_CurState = State.待機中;
		}

		private void Wait(NavMeshAgent agent, Animator anim, int hash)
		{
			var curState = anim.GetCurrentAnimatorStateInfo(0);

			if (curState.shortNameHash == hash)
			{
				if (curState.normalizedTime >= 1f)
				{
					// The animation alone is not enough. The wait also holds until the agent is
					// placed on the NavMesh, so movement can resume safely afterwards.
					if (agent.isOnNavMesh)
					{
						m_CurState = State.待機終了;
					}
				}
			}
		}
	}
}
