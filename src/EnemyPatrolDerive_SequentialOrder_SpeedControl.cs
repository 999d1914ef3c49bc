using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 巡回派生クラス③：配列順に巡回 + 移動速度制御
	/// The agent walks at the enemy's walk speed, or at its run speed when moving with the run
	/// animation.
	/// </summary>
	public class EnemyPatrolDerive_SequentialOrder_SpeedControl : EnemyPatrolDerive_SequentialOrder
	{
		/// <summary>歩く速度</summary>
		private float m_WalkSpeed;

		/// <summary>走る速度</summary>
		private float m_RunSpeed;

		public EnemyPatrolDerive_SequentialOrder_SpeedControl(Transform[] targetArray, EnemyName enemyName) : base(targetArray)
		{
			m_WalkSpeed = EnemyBaseData.GetWalkSpeed(enemyName);
			m_RunSpeed = EnemyBaseData.GetRunSpeed(enemyName);
		}

		public override void Start(NavMeshAgent agent, Animator anim, int hash)
		{
			// 移動モーションに合わせて速度を設定
			agent.speed = hash == EnemyAnimationHashContainer.instance.m_RunHash ? m_RunSpeed : m_WalkSpeed;

			base.Start(agent, anim, hash);
		}
	}
}
