/*
 * Enemy voice set that maps the four voice hooks (found, attack, damage, dead) to the 女 entries of
 * SE, each passed to the base Voice method.
 */
namespace ZaldaLia
{
    public class EnemyVoiceDerive_Female : EnemyVoiceBase
    {
        public EnemyVoiceDerive_Female(UnityEngine.AudioSource audioSource) : base(audioSource)
        {

        }

        public override void FoundVoice()
        {
            Voice(SE.敵ボイス_女_発見);
        }

        public override void AttackVoice()
        {
            Voice(SE.敵ボイス_女_攻撃);
        }

        public override void DamageVoice()
        {
            Voice(SE.敵ボイス_女_被ダメ);
        }

        public override void DeadVoice()
        {
            Voice(SE.敵ボイス_女_死亡);
        }
    }
}
