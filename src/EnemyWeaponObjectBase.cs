/*
 * Common interface for enemy weapon components. Every hook is a virtual no-op and every getter
 * returns a neutral value (0 damage, no particle, not throwable), so callers can drive any weapon
 * through the same calls. Each subclass overrides only what it uses.
 */
namespace ZaldaLia
{
    /// <summary>
    /// 武器オブジェクトの基底クラス
    /// </summary>
    public class EnemyWeaponObjectBase : UnityEngine.MonoBehaviour
    {
        [UnityEngine.HeaderAttribute("武器名")]
        public EnemyWeaponName m_WeaponName;

        public virtual void ApplyCharacter(EnemyName enemyName)
        {

        }

        public virtual void ApplyTechnicalMultiplier(EnemyAttackName attackName)
        {

        }

        public virtual void ApplyPhaseMultiplier(float multiplier)
        {

        }

        public virtual void StartAttack()
        {

        }

        /// <summary>
        /// None of EnemyWeaponObject_Collider, EnemyWeaponObject_Particle or
        /// EnemyWeaponObjectDerive_Ray overrides this overload, so on them it does nothing.
        /// </summary>
        public virtual void StartAttack(EnemyAttackName attackName)
        {

        }

        public virtual void Attack()
        {

        }

        public virtual void ExitAttack()
        {
        }

        public virtual void Activate(bool b)
        {

        }

        public virtual float GetDamage()
        {
            return 0;
        }

        public virtual UnityEngine.ParticleSystem GetParticle()
        {
            return null;
        }

        public virtual bool GetThrowable()
        {
            return false;
        }

        public virtual void PowerUp(float multiplier)
        {
            
        }
    }
}
