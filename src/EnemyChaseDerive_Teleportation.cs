/*
 * Chases the player directly. When the chase starts, it sets the Animator's playback speed to the
 * value given to the constructor.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Teleportation : EnemyChaseAbstract
	{
		[Header("瞬間移動速度")]
		[SerializeField] private float m_Speed;

		public EnemyChaseDerive_Teleportation(float speed)
		=> m_Speed = speed;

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

				// The result of ApproachToPlayer is not checked, so only forcedTermination can
				// lead to Exit here.
				case State.プレイヤー追跡中:
					ApproachToPlayer(agent);
					break;
			}

			return false;
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
		{
			//瞬間移動速度を設定
			anim.speed = m_Speed;
			base.Start(agent, anim, hash, nextState);
		}
	}
}
