/*
 * Enemy voice set that maps the four voice hooks (found, attack, damage, dead) to the クリーチャー
 * entries of SE, each passed to the base Voice method.
 */
namespace ZaldaLia
{
    public class EnemyVoiceDerive_Creature : EnemyVoiceBase
    {
        public EnemyVoiceDerive_Creature(UnityEngine.AudioSource audioSource) : base(audioSource)
        {

        }

        public override void FoundVoice()
        {
            Voice(SE.敵ボイス_クリーチャー_発見);
        }

        public override void AttackVoice()
        {
            Voice(SE.敵ボイス_クリーチャー_攻撃);
        }

        public override void DamageVoice()
        {
            Voice(SE.敵ボイス_クリーチャー_被ダメ);
        }

        public override void DeadVoice()
        {
            Voice(SE.敵ボイス_クリーチャー_死亡);
        }
    }
}
