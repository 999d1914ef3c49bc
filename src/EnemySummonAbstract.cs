/*
 * Timed summon cycle, stepped once per frame by calling Execute. The cycle resets its timer, waits
 * 60 seconds, then calls Execute on every EnemySummoned in the array and returns to the initial
 * state. Execute returns true only on the frame the summon runs. The derived class adds nothing
 * beyond the constructor.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 敵召喚アブストラクト
	/// </summary>
	public abstract class EnemySummonAbstract
	{
		public enum State
		{
			初期化,
			タイムカウント,
			生成,
		}

		private State m_CurState;

		/// <summary>各召喚物の配列</summary>
		private EnemySummoned[] m_SummonedEnemyArray;
		private float m_TimeCounter;
		/// <summary>召喚物生成までの所要時間</summary>
		const int m_WaitTime = 60;

		public EnemySummonAbstract(EnemySummoned[] summonedEnemyArray, State initState)
		{
			m_SummonedEnemyArray = summonedEnemyArray;
			m_CurState = initState;
		}

		/// <summary>
		/// 関数を呼び出す(Update内で呼ぶ)
		/// </summary>
		/// <returns>実行が完了したらtrueを返す</returns>
		public bool Execute()
		{
			if (m_CurState == State.初期化)
			{
				Init();
			}
			else if (m_CurState == State.タイムカウント)
			{
				Wait();
			}
			else
			{
				// Only the generate state reaches here, and Summon decides the return value.
				return Summon();
			}

			return false;
		}

		private void Init()
		{
			m_TimeCounter = 0f;
			m_CurState = State.タイムカウント;
		}

		private void Wait()
		{
			m_TimeCounter += Time.deltaTime;

			// 一定時間が経過したら召喚物生成の段階に移行
			if (m_TimeCounter >= m_WaitTime)
			{
				m_CurState = State.生成;
			}
		}

		private bool Summon()
		{
			// With a null or empty array, the method reports completion but leaves the state at
			// generate. Every later Execute then returns true at once, with no new wait.
			if (m_SummonedEnemyArray is null || m_SummonedEnemyArray.Length == 0)
			{
				return true;
			}

			// アクティベート + 粉を出現させる
			for (int i = 0; i < m_SummonedEnemyArray.Length; i++)
			{
				m_SummonedEnemyArray[i].Execute();
			}

			// 初期化ステートに戻し、trueを返す
			m_CurState = State.初期化;
			return true;
		}
	}

	/// <summary>
	/// 個別派生クラス
	/// </summary>
	public class EnemySummonDerived : EnemySummonAbstract
	{
		public EnemySummonDerived(EnemySummoned[] summonedEnemyArray, State initState) : base(summonedEnemyArray, initState)
		{
		}
	}
}
