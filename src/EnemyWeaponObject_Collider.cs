/*
 * Melee weapon that deals damage through a trigger collider enabled only between StartAttack and
 * ExitAttack. Damage is built in steps: Start caches the difficulty-adjusted base attack,
 * ApplyCharacter stores the enemy multiplier, ApplyTechnicalMultiplier combines them with the
 * move's multiplier, and ApplyPhaseMultiplier scales that result. Call them in this order for each
 * attack.
 */
namespace ZaldaLia
{
    /// <summary>
    /// Colliderで攻撃を行う武器オブジェクトスクリプト
    /// </summary>
    public class EnemyWeaponObject_Collider : EnemyWeaponObjectBase
    {
        [UnityEngine.HeaderAttribute("コライダー")]
        public UnityEngine.Collider m_Collider;

        private int m_BaseAtk;

        /// <summary>
        /// Starts at 10, so a hit before any ApplyTechnicalMultiplier call deals 10.
        /// </summary>
        private float m_CalcDamage = 10;

        private float m_AtkMultiplierByEnemy;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("投擲可能")]
        private bool m_Throwable;

        private SE m_SE;

        private void Start()
        {
            int atk = EnemyWeaponData.GetAtk(m_WeaponName);
            m_BaseAtk = DifficultyApplicant.Apply(atk);

            m_SE = EnemyWeaponData.GetSE(m_WeaponName);
        }

        public override void StartAttack()
        {
            m_Collider.enabled = true;
        }

        public override void ExitAttack()
        {
            m_Collider.enabled = false;
        }

        public override void ApplyCharacter(EnemyName enemyName)
        {
            m_AtkMultiplierByEnemy = EnemyBaseData.GetAtkMultiplier(enemyName);
        }

        public override void ApplyTechnicalMultiplier(EnemyAttackName attackName)
        {
            // Covers a call before Start has run; a table value of 0 also lands here on every
            // call.
            if (m_BaseAtk == 0)
            {
                int m = EnemyWeaponData.GetAtk(m_WeaponName);
                m_BaseAtk = DifficultyApplicant.Apply(m);
            }

            // Until ApplyCharacter runs, the enemy multiplier is 0 and so is the damage. Example:
            // base 70, enemy 1.2 and move 1.5 give 126.
            m_CalcDamage = m_BaseAtk * m_AtkMultiplierByEnemy * EnemyAttackData.GetTechnicalMultiplier(attackName);
        }

        public override void ApplyPhaseMultiplier(float multiplier)
        {
            m_CalcDamage *= multiplier;
        }

        public override void Activate(bool b)
        {
            if (this.gameObject.activeSelf != b)
            {
                this.gameObject.SetActive(b);
            }
        }

        public override float GetDamage()
        {
            return m_CalcDamage;
        }

        public override bool GetThrowable()
        {
            return m_Throwable;
        }

        public override void PowerUp(float multiplier)
        {
            // Truncates and changes only the base, so the new value reaches m_CalcDamage on the
            // next ApplyTechnicalMultiplier; 55 times 1.5 becomes 82.
            m_BaseAtk = (int)(m_BaseAtk * multiplier);
        }

        private void OnTriggerEnter(UnityEngine.Collider other)
        {
            if (other.tag == "Player")
            {
                if (ModeManager.m_CurMode != ModeManager.Mode.ゲーム)
                {
                    return;
                }

                // The hit sound is skipped while the player is in cooldown or guarding, but Damage
                // is still called, so the receiver decides what those states do.
                if (PlayerDamageReceiver.instance.m_CoolTime <= 0 && !PlayerManager.instance.Guard)
                {
                    SoundManager.instance.PlaySE(m_SE);
                }

                PlayerDamageReceiver.instance.Damage(m_CalcDamage);

                // Disabling the collider stops further hits in the same swing.
                ExitAttack();
            }
        }
    }
}
