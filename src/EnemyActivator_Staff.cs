/*
 * Configures a pooled staff enemy from inspector data. SetEnemy takes a free controller from
 * EnemyPoolSystem and passes this activator to its Initialize, and the overridden getters expose
 * the patrol targets, random-patrol flag and weapon.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 教職員の敵の追加情報管理
    /// </summary>
    public class EnemyActivator_Staff : EnemyActivatorBase
    {
        [Header("巡回先配列(nullまたは要素数0の場合は巡回しない=待機)")]
        public Transform[] m_PatrolTargetArray;

        [Header("ランダム巡回?")]
        public bool m_RandomPatrol;

        [Header("敵の武器名")]
        public EnemyWeaponName m_EnemyWeaponName;

        public override void SetEnemy()
        {
            //空いてる敵の状態
            EnemyController_Staff enemy = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_Staff>(false) as EnemyController_Staff;
            // The component is disabled only when a controller was found; when the pool returns
            // null it stays enabled.
            if (enemy != null)
            {
                enemy.Initialize(this);
                //コンポーネント無効化
                this.enabled = false;
            }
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
    }
}
