/*
 * One HP-holding fruit on an enemy. Init sets its HP, and the fruit is visible with its collider
 * enabled only when HP is above zero. DamageEvent subtracts damage, plays particles and sound, and
 * hides the fruit at zero or below. HitCheck and HpZeroCheck let the fruit receiver route hits to
 * it and test whether it is dead.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyFruits : MonoBehaviour
    {
        [Header("メッシュレンダラー")]

        [SerializeField] private MeshRenderer m_MeshRenderer;

        [Header("コライダー")]

        [SerializeField] private Collider m_Collider;

        [Header("パーティクル")]

        [SerializeField] private ParticleSystem m_Particle;

        [Header("オーディオソース")]

        [SerializeField] private AudioSource m_AudioSource;

        /// <summary>
        /// HP can go negative; only its sign relative to zero matters to HpZeroCheck.
        /// </summary>
        private int m_HP;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="initialHp">初期HP</param>
        public void Init(int initialHp)
        {
            m_HP = initialHp;

            if(m_HP > 0)
            {
                if (!m_MeshRenderer.enabled)
                {
                    m_MeshRenderer.enabled = true;
                }

                if (!m_Collider.enabled)
                {
                    m_Collider.enabled = true;
                }
            }
            else
            {
                if (m_MeshRenderer.enabled)
                {
                    m_MeshRenderer.enabled = false;
                }

                if (m_Collider.enabled)
                {
                    m_Collider.enabled = false;
                }
            }
        }

        /// <summary>
        /// レイ(Raycast)のヒットチェック
        /// </summary>
        /// <param name="hit">Rayの判定情報</param>
        /// <returns>ヒットしていたらtrueを返す</returns>
        public bool HitCheck(RaycastHit hit)
        {
            // Matches only when the hit transform is this fruit's own transform.
            return hit.transform == transform;
        }

        /// <summary>
        /// ダメージ発生
        /// </summary>
        /// <param name="damage">ダメージ数値</param>
        public void DamageEvent(int damage)
        {
            m_HP -= damage;
            // The feedback plays on every call, even when HP was already at zero.
            m_Particle.Emit(100);
            m_AudioSource.PlayOneShot(m_AudioSource.clip);

            if(m_HP <= 0)
            {
                m_MeshRenderer.enabled = false;
                m_Collider.enabled = false;
            }
        }

        /// <summary>
        /// HP持ち果実のHp値が0より大きいかどうか調べる
        /// </summary>
        /// <returns>HPが0より大きい値ならfalseを返す</returns>
        public bool HpZeroCheck()
        {
            // Zero counts as dead, matching the hide condition in DamageEvent.
            return m_HP <= 0;
        }
    }
}
