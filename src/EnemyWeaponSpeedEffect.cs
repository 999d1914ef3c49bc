/*
 * Emits 10 particles on each frame in which the object moved at least the configured squared
 * distance since the previous frame. Because the test is per frame, the same speed triggers less
 * often at higher frame rates; for example, a threshold of 0.04 needs 0.2 units of movement within
 * one frame.
 */
namespace ZaldaLia
{
    /// <summary>
    /// スピードに応じてパーティクルを放出するスクリプト
    /// </summary>
    public class EnemyWeaponSpeedEffect : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("パーティクルシステム")]
        private UnityEngine.ParticleSystem m_Particle;

        private UnityEngine.Vector3 m_PrevPos;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("パーティクルを放出する最低マグニチュード(2乗値)")]
        private float m_SqrMagnitude;

        private void Start()
        {
            m_PrevPos = this.transform.position;
        }

        private void Update()
        {
            if ((this.transform.position - m_PrevPos).sqrMagnitude >= m_SqrMagnitude)
            {
                m_Particle.Emit(10);
            }

            m_PrevPos = this.transform.position;
        }
    }
}
