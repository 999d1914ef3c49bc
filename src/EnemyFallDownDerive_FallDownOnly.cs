/*
 * Drives a fall with no recovery: start, then the falling motion, then the end. When the motion
 * finishes the state goes straight to 終了 with no stand-up, so the enemy stays down.
 */
using UnityEngine.AI;
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// 転倒派生クラス：転倒のみ(起き上がらない)
	/// </summary>
	public class EnemyFallDownDerive_FallDownOnly : EnemyFallDownAbstract
	{
		public EnemyFallDownDerive_FallDownOnly(EnemyName enemyName)
		{
			Init(enemyName);
		}

		//転倒処理
		public override bool Execute(NavMeshAgent agent, Animator anim, int fallDownHash)
		{
			// m_CurState persists between calls, and each call runs the step for the current
			// state.
			switch (m_CurState)
			{
				case State.転倒開始:
					StartFallDown(agent, anim, fallDownHash);
					break;

				case State.転倒中:
					// 転倒モーションが終わったら終了
					FallDown(anim, fallDownHash, State.終了);
					break;

				case State.終了:
					return Exit();
			}

			// The result stays false until the call that handles 終了.
			return false;
		}
	}
}
