/*
 * A chase that never loses the player. It follows the same start and approach steps as the
 * miss-checking chase, but only a forced termination ends it, and miss is always false.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_NotMiss : EnemyChaseAbstract
	{
		#region パブリック関数

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="miss">見失ったかの判定結果を返す</param>
		/// <returns>状態が終了ならばtrueを返す</returns>
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
		{
            miss = false;

            // アニメーターにパラメーター送信(足が動くモーション時)
            EnemyMoveBlendTreeController.SetFloat(agent, anim);


            switch (m_CurState)
            {
                case State.追跡開始: Start(agent, anim, hash, State.プレイヤー追跡中); break;
                case State.プレイヤー追跡中:
                    ApproachToPlayer(agent);

                    // 強制終了ならば終了に更新
                    if (forcedTermination) return Exit(anim);
                    break;

                case State.イベント中:
                    // 運動停止
                    if (!agent.isStopped) agent.isStopped = true;
                    break;
            }

            // Returns true only through Exit on forced termination. イベント中 just keeps the agent
            // stopped until the state changes.
            return false;
        }

		#endregion
	}
}
