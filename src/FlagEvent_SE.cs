/*
 * On Execute, plays a sound when CheckFlag passes, through this object's AudioSource, or through
 * SoundManager when none is set. With m_Loop, the clip is assigned to the source and started with
 * Play, and a null clip stops the source instead; without m_Loop, the clip plays once with
 * PlayOneShot. Start only restores looping sounds, and only when the base m_Flag is configured and
 * set.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_SE : FlagEventBase
    {
        #region Head - AudioSource

        [Header("オーディオソース(nullの場合SoundManagerのものを使用する)")]
        [SerializeField] private AudioSource m_AudioSource;

        #endregion

        #region Head - AudioClip

        [Header("効果音(nullの場合再生停止)")]
        [SerializeField] private AudioClip m_AudioClip;

        #endregion

        #region Head - ループ

        [Header("ループ(SoundManager以外のオーディオソースのみ)")]
        [SerializeField] private bool m_Loop;

        #endregion

        private void Start()
        {
            // One-shot sounds are not replayed at start.
            if (!m_Loop) return;

            // With no flag configured, nothing is restored at start.
            if (m_Flag == Flag.なし) return;

            if (BitCalculator.FlagCheck(m_Flag))
            {
                if (m_AudioClip != null)
                {
                    m_AudioSource.clip = m_AudioClip;
                    m_AudioSource.Play();
                }
                else
                {
                    m_AudioSource.Stop();
                }
            }
        }

        public override void Execute()
        {
            if (CheckFlag())
            {
                Play();
            }
        }

        private void Play()
        {
            if (m_AudioSource != null)
            {
                if (!m_Loop)
                {
                    m_AudioSource.PlayOneShot(m_AudioClip);
                }
                else
                {
                    if (m_AudioClip != null)
                    {
                        m_AudioSource.clip = m_AudioClip;
                        m_AudioSource.Play();
                    }
                    else
                    {
                        m_AudioSource.Stop();
                    }
                }
            }
            else
            {
                // Without a source, m_Loop has no effect and the clip goes to SoundManager.PlaySE.
                SoundManager.instance.PlaySE(m_AudioClip);
            }
        }
    }
}
