/*
 * Pooled enemy projectile. Throw places it at a transform, stores the damage, resets its lifetime
 * and launches it with an impulse. While active it counts up and switches itself off after 10
 * seconds, which returns it to the pool, because GetState reports inactive objects as free. A
 * player trigger hit deals the stored damage and zeroes the velocity.
 */
using UnityEngine;

namespace ZaldaLia
{
    [UnityEngine.RequireComponent(typeof(UnityEngine.Rigidbody))]
    public class EnemyThrowingWeapon : UnityEngine.MonoBehaviour
    {
        [UnityEngine.HeaderAttribute("リジッドボディ")]
        public UnityEngine.Rigidbody m_Rigidbody;

        private float m_Atk;

        private float m_TimeCounter;

        private const int m_Speed = 30;

        private void Update()
        {
            m_TimeCounter += UnityEngine.Time.deltaTime;

            if (m_TimeCounter >= 10)
            {
                this.gameObject.SetActive(false);
            }
        }

        public bool GetState()
        {
            if (!this.gameObject.activeSelf)
            {
                return true;
            }

            return false;
        }

        public void Throw(UnityEngine.Transform pos, float atk, UnityEngine.Vector3 vec)
        {
            this.transform.SetPositionAndRotation(pos.position, pos.rotation);

            m_Atk = atk;

            m_TimeCounter = 0;

            this.gameObject.SetActive(true);

            // The impulse is vec times 30, so a unit vec changes velocity by 30 divided by the
            // body's mass.
            m_Rigidbody.AddForce(vec * m_Speed, UnityEngine.ForceMode.Impulse);
        }

        private void OnTriggerEnter(UnityEngine.Collider other)
        {
            if (other.CompareTag("Player"))
            {
                PlayerDamageReceiver.instance.Damage(m_Atk);

                m_Rigidbody.velocity = Vector3.zero;
            }
        }
    }
}
