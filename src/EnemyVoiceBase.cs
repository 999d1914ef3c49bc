/*
 * A plain class, not a component, that plays enemy voice clips on one AudioSource given at
 * construction. The four voice hooks are empty here for subclasses to fill in. Both Voice
 * overloads play nothing unless ModeManager.m_CurMode is ゲーム.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyVoiceBase
    {
        private AudioSource m_AudioSource; // 敵のオーディオソース

        public EnemyVoiceBase(AudioSource audioSource)
        {
            m_AudioSource = audioSource;
        }

        public virtual void FoundVoice()
        {
            // 無し
        }

        public virtual void AttackVoice()
        {
            // 無し
        }

        public virtual void DamageVoice()
        {
            // 無し
        }

        public virtual void DeadVoice()
        {
            // 無し
        }

        public void Voice(SE se)
        {
            if (ModeManager.m_CurMode != ModeManager.Mode.ゲーム)
                return;

            // The SE value is cast to an index into SoundManager's m_SeArray, so that array must
            // be ordered like the enum.
            m_AudioSource.PlayOneShot(SoundManager.instance.m_SeArray[(int)se]);
        }

        public void Voice(AudioClip audioClip)
        {
            if (ModeManager.m_CurMode != ModeManager.Mode.ゲーム)
                return;
            
            m_AudioSource.PlayOneShot(audioClip);
        }
    }
}
