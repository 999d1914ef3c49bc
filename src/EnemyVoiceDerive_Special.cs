/*
 * Enemy voice set whose four clips are supplied per instance through the constructor rather than
 * taken from the SE table, so one class can voice enemies with their own clips. Each hook passes
 * its stored clip to the base Voice overload.
 */
namespace ZaldaLia
{
    public class EnemyVoiceDerive_Special : EnemyVoiceBase
    {
        private UnityEngine.AudioClip m_Found;

        private UnityEngine.AudioClip m_Attack;

        private UnityEngine.AudioClip m_Damage;

        private UnityEngine.AudioClip m_Dead;

        /// <summary>
        /// The argument order found, attack, damage, dead fixes which clip each hook plays.
        /// </summary>
        public EnemyVoiceDerive_Special(UnityEngine.AudioSource audioSource, UnityEngine.AudioClip found, UnityEngine.AudioClip attack, UnityEngine.AudioClip damage, UnityEngine.AudioClip dead) : base(audioSource)
        {
            m_Found = found;
            m_Attack = attack;
            m_Damage = damage;
            m_Dead = dead;
        }

        public override void FoundVoice()
        {
            Voice(m_Found);
        }

        public override void AttackVoice()
        {
            Voice(m_Attack);
        }

        public override void DamageVoice()
        {
            Voice(m_Damage);
        }

        public override void DeadVoice()
        {
            Voice(m_Dead);
        }
    }
}
