/*
 * Chases toward a remembered ground position of the player rather than the player's live position,
 * and ends the chase once the agent reaches that point. Each Execute call advances the chase by
 * one step. In State.追跡開始, Start saves PlayerManager.m_GroundPos into m_Target. Later calls steer
 * toward m_Target, and it is refreshed only while the player is giving input in 弱歩き or 走る mode.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_PastPoint : EnemyChaseAbstract
	{
		//プレイヤーの目的地（方向）
		Vector3 m_Target;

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

				case State.プレイヤー追跡中:
					if (ApproachToTarget(agent) == true)
					{
						return Exit(anim);
					}
					break;
			}

			// Every path that does not go through Exit reports false.
			return false;
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
		{
			//プレイヤーが過去にいた場所を目的地の基準点とする
			m_Target = PlayerManager.m_GroundPos;
			base.Start(agent, anim, hash, nextState);
		}

		//プレイヤーへの接近
		public bool ApproachToTarget(NavMeshAgent agent)
		{
			//プレイヤーが動いたら、目的地を更新する
			TargetUpdate();
			//プレイヤーの目的地を狙う
			agent.SetDestination(m_Target);

			//プレイヤーと敵の距離が一定距離内になったら
			if (Vector3.SqrMagnitude(agent.destination - agent.transform.position) < 0.1f)
			{
				return true;
			}

			return false;
		}

		//ターゲット更新
		private void TargetUpdate()
		{
			//プレイヤーが移動しているのなら
			if (PlayerMove.m_Input.sqrMagnitude > 0)
			{
				//プレイヤーが弱歩き、走る状態なら
				if (PlayerMove.m_CurMode == PlayerMove.MoveMode.弱歩き || PlayerMove.m_CurMode == PlayerMove.MoveMode.走る)
				{
					//目的地更新
					m_Target = PlayerManager.m_GroundPos;
				}
			}
		}
	}
}
