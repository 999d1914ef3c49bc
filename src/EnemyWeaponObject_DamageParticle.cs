/*
 * Particle weapon that computes its damage in ApplyCharacter: the table attack times the enemy
 * multiplier, truncated to int, then difficulty-adjusted. It replaces the base ApplyCharacter
 * without calling it, so the Poison and Virus tag and colour changes are not applied.
 */
namespace ZaldaLia
{
    /// <summary>
    /// ダメージパーティクル武器オブジェクトスクリプト
    /// </summary>
    public class EnemyWeaponObject_DamageParticle : EnemyWeaponObject_Particle
    {
        [UnityEngine.HideInInspector]
        public int DamageAmount
        {
            get;
            private set;
        }

        public override void ApplyCharacter(EnemyName enemyName)
        {
            int atk = EnemyWeaponData.GetAtk(m_WeaponName);
            float multiByEnemy = EnemyBaseData.GetAtkMultiplier(enemyName);
            DamageAmount = DifficultyApplicant.Apply((int)(atk * multiByEnemy));
        }
    }
}
