/*
 * Particle-based weapon. StartAttack aims the emitter at the player and either emits one burst or
 * starts continuous emission, Attack re-aims during the attack, and ExitAttack stops continuous
 * emission while letting bursts finish.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// パーティクル武器オブジェクトスクリプト
    /// </summary>
    public class EnemyWeaponObject_Particle : EnemyWeaponObjectBase
    {
        [UnityEngine.HeaderAttribute("パーティクルシステム")]
        public UnityEngine.ParticleSystem m_Particle;

        [UnityEngine.HeaderAttribute("発射し続けるか?")]
        public bool m_Continuation = true;

        [UnityEngine.HeaderAttribute("発射数(m_Continuationがfalseの場合)")]
        public int m_EmitAmount;

        public override void ApplyCharacter(EnemyName enemyName)
        {
            // Only 毒花 and ウイルス花 change the particle tag and start colour; other enemies keep the
            // settings from the scene.
            if (enemyName == EnemyName.毒花)
            {
                m_Particle.tag = "Poison";
                var main = m_Particle.main;
                main.startColor = new UnityEngine.Color(0.1f, 0, 0.3f, 0.5f);
            }
            else if (enemyName == EnemyName.ウイルス花)
            {
                m_Particle.tag = "Virus";
                var main = m_Particle.main;
                main.startColor = new UnityEngine.Color(0f, 0f, 0.1f, 0.5f);
            }
        }

        public override void StartAttack()
        {
            Targeting();

            if (!m_Continuation)
            {
                m_Particle.Emit(m_EmitAmount);
            }
            else
            {
                m_Particle.Play();
            }
        }

        public override void Attack()
        {
            Targeting();
        }

        public override void ExitAttack()
        {
            // A burst has no running emission to stop; particles already emitted in either mode
            // live out their lifetime.
            if (m_Continuation)
            {
                m_Particle.Stop();
            }
        }

        private void Targeting()
        {
            UnityEngine.Vector3 dist = PlayerManager.instance.transform.position - this.transform.position;
            var shapeModule = m_Particle.shape;
            // The shape rotation is local to the particle system, so the world look rotation
            // toward the player is turned into local space by the inverse of the system's world
            // rotation. The direction is measured from this object, not from the particle system's
            // position.
            shapeModule.rotation = (Quaternion.Inverse(m_Particle.transform.rotation) * Quaternion.LookRotation(dist)).eulerAngles;
        }

        public override UnityEngine.ParticleSystem GetParticle()
        {
            return m_Particle;
        }

        public bool Check(GameObject obj)
        {
            return this.gameObject == obj;
        }
    }
}
