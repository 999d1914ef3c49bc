/*
 * Turns a barrier on or off by playing or stopping its ParticleSystem.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class EnemyBarrierDerive_Particle : EnemyBarrierAbstract
	{
        // バリアパーティクル
        private ParticleSystem m_Particle;


        // コンストラクタ
        public EnemyBarrierDerive_Particle(ParticleSystem particle) => m_Particle = particle;


        // 有効無効実行
        public override void Switch(bool b)
        {
            // Each branch first checks the current playback state. Calling Switch(true) every
            // frame therefore does not restart a system that is already playing, and Stop is not
            // repeated on a stopped one.
            if (!b)
            {
                // 停止中でないならば
                if (!m_Particle.isStopped)
                {
                    // 停止
                    m_Particle.Stop();
                }
            }
            else
            {
                // 再生中でないならば
                if (!m_Particle.isPlaying)
                {
                    // 再生
                    m_Particle.Play();
                }
            }
        }
    }
}
