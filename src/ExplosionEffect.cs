/*
 * Plays a one-shot explosion sound and particle burst away from its holder, then returns to that
 * holder. The component's enabled flag is its only state: Awake turns it off, Explosion turns it
 * on, OnEnable unparents and starts playback, Update turns it off once the particles stop, and
 * OnDisable puts it back under the parent recorded in Awake.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ExplosionEffect : MonoBehaviour
    {
        /// <summary>
        /// OnDisable snaps back to this transform, so it must be the holder at Awake time, not
        /// whatever parent the object has later.
        /// </summary>
        private Transform m_Parent;                 // 初期親
        private AudioSource m_AudioSource;          // オーディオソース
        private ParticleSystem m_ParticleSystem;    // パーティクルシステム


        private void Awake()
        {
            m_Parent = transform.parent;
            m_AudioSource = GetComponent<AudioSource>();
            m_ParticleSystem = GetComponent<ParticleSystem>();

            m_ParticleSystem.Stop();

            enabled = false;
        }

        public void Explosion()
        {
            enabled = true;
        }

        private void OnEnable()
        {
            // 手榴弾が消去される前提
            transform.parent = null;

            // 爆発音再生
            m_AudioSource.PlayOneShot(m_AudioSource.clip);

            // エフェクト再生
            m_ParticleSystem.Play();
        }

        private void Update()
        {
            if (!m_ParticleSystem.isPlaying) enabled = false;
        }

        private void OnDisable()
        {
            transform.SetPositionAndRotation(m_Parent.position, m_Parent.rotation);
            transform.SetParent(m_Parent);
        }
    }
}
