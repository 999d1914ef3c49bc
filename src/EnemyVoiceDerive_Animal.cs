/*
 * Enemy voice set that maps the four voice hooks (found, attack, damage, dead) to the 犬 entries of
 * SE, each passed to the base Voice method.
 */
namespace ZaldaLia
{
    public class EnemyVoiceDerive_Animal : EnemyVoiceBase
    {
        public EnemyVoiceDerive_Animal(UnityEngine.AudioSource audioSource) : base(audioSource)
        {

        }

        public override void FoundVoice()
        {
            Voice(SE.敵ボイス_犬_発見);
        }

        public override void AttackVoice()
        {
            Voice(SE.敵ボイス_犬_攻撃);
        }

        public override void DamageVoice()
        {
            Voice(SE.敵ボイス_犬_被ダメ);
        }

        public override void DeadVoice()
        {
            Voice(SE.敵ボイス_犬_死亡);
        }
    }
}
