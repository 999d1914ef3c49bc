/*
 * A relay chase whose Start sets the animator playback speed to the value given at construction,
 * then runs the usual relay setup.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Relay_Teleportation : EnemyChaseDerive_Relay_Normal
	{
		[Header("瞬間移動速度")]

		[SerializeField]
		private float m_Speed;

		public EnemyChaseDerive_Relay_Teleportation(Transform[] relayPoints, float speed) : base(relayPoints) => m_Speed = speed;


        // 開始
        public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
        {
            // アニメーションの速度を加速
            anim.speed = m_Speed;


            // 開始
            base.Start(agent, anim, hash, nextState);
        }
    }
}
