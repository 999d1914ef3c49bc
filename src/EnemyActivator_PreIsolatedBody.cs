/*
 * Configures a pooled isolated-body enemy from inspector data. SetEnemy takes a free controller
 * from EnemyPoolSystem, passes this activator to its Initialize, then copies the controller's
 * m_SeparatedBodyTargetPos into m_SeparatedBodyPos, which GetInitPosTransform later returns. The
 * other getters hand the patrol, random-patrol and weapon settings through the base-class
 * interface.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 隔離された身体系の敵の追加情報管理
    /// </summary>
    public class EnemyActivator_PreIsolatedBody : EnemyActivatorBase
    {
        [Header("巡回先配列(nullまたは要素数0の場合は巡回しない=待機)")]
        public Transform[] m_PatrolTargetArray;

        [Header("ランダム巡回?")]
        public bool m_RandomPatrol;

        [Header("敵の武器名")]
        public EnemyWeaponName m_EnemyWeaponName;

        public Transform m_SeparatedBodyPos = default;

        public override void SetEnemy()
        {
            //空いてる敵の状態
            EnemyController_PreIsolatedBody enemy = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_PreIsolatedBody>(false) as EnemyController_PreIsolatedBody;
            // The component is disabled below even when the pool returns null, so a failed lookup
            // still switches this activator off.
            if (enemy != null)
            {
                enemy.Initialize(this);
                //出現位置を上書き
                m_SeparatedBodyPos = enemy.m_SeparatedBodyTargetPos;
            }
            //コンポーネント無効化
            this.enabled = false;
        }
        public override Transform[] GetPatrolPosArray()
        {
            return m_PatrolTargetArray;
        }
        public override bool GetRandomPatrol()
        {
            return m_RandomPatrol;
        }
        public override EnemyWeaponName GetWeaponName()
        {
            return m_EnemyWeaponName;
        }
        public override Transform GetInitPosTransform()
        {
            return m_SeparatedBodyPos;
        }
    }
}
