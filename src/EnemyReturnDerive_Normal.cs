/*
 * Walks the NavMesh agent back to the home Transform. It returns true once the body is within one
 * unit of that home position.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 帰還派生クラス：出現位置まで移動する
	/// </summary>
	public class EnemyReturnDerive_Normal : EnemyReturnAbstract
	{
		/// <summary>到着とみなす距離(二乗値)</summary>
		private const float m_SqrArriveDist = 1f;

		/// <summary>
		/// The move blend parameters are sent on every call, including a start call that is waiting
		/// out a transition.
		/// </summary>
		public override bool Execute(Transform home, NavMeshAgent agent, Animator anim, int hash)
		{
			// アニメーターにパラメーター送信(足が動くモーション)
			EnemyMoveBlendTreeController.SetFloat(agent, anim);

			switch (m_CurState)
			{
				case State.帰還開始:
					Start(home, agent, anim, hash);
					break;

				case State.帰還中:
					// 帰還先に到着したら終了
					if (Vector3.SqrMagnitude(home.position - agent.transform.position) <= m_SqrArriveDist)
					{
						// Exit resets the state to 帰還開始, so the next return sets its destination
						// again.
						return Exit();
					}
					break;
			}

			return false;
		}
	}
}
