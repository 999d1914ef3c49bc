/*
 * Direct chase that may teleport the agent in front of or behind the player at the start, then
 * approaches the player on each later step.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Warp : EnemyChaseAbstract
	{
		//追跡の終了処理を記述
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
		{
			//取り逃がしフラグを明示
			miss = false;

			//移動モードに応じて、ブレンドツリーコントローラーを制御
			EnemyMoveBlendTreeController.SetFloat(agent, anim);

			//追跡を強制終了するのなら
			if (forcedTermination)
			{
				return Exit(anim);
			}

			switch (m_CurState)
			{
				case State.追跡開始:
					Start(agent, anim, hash, State.プレイヤー追跡中);
					break;

				// The approach result is ignored, so this chase ends only through
				// forcedTermination.
				case State.プレイヤー追跡中:
					ApproachToPlayer(agent);
					break;
			}

			return false;
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
		{
			// Runs once per chase, and one time in three it leaves the agent where it is.
			EnemyWarpAroundPlayer.Warp(agent);
			base.Start(agent, anim, hash, nextState);
		}
	}
}
