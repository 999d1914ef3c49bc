/*
 * Fills the four voice hooks with the matching 敵ボイス_男 sound entries, played through the base Voice
 * method.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyVoiceDerive_Male : EnemyVoiceBase
    {
        public EnemyVoiceDerive_Male(AudioSource audioSource) : base(audioSource)
        {
            // 無し
        }

        public override void FoundVoice()
        {
            Voice(SE.敵ボイス_男_発見);
        }

        public override void AttackVoice()
        {
            Voice(SE.敵ボイス_男_攻撃);
        }

        public override void DamageVoice()
        {
            Voice(SE.敵ボイス_男_被ダメ);
        }

        public override void DeadVoice()
        {
            Voice(SE.敵ボイス_男_死亡);
        }
    }
}
