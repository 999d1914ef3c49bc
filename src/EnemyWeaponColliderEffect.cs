/*
 * Plays hit feedback when a weapon's trigger touches listed objects. Each Data entry pairs a set
 * of GameObjects with a particle system and a clip, and OnTriggerEnter runs the first entry whose
 * set contains the touched object. All entries share the component's one AudioSource, so their
 * clips are played as one-shots on it.
 */
namespace ZaldaLia
{
    /// <summary>
    /// 武器オブジェクトの衝突エフェクトスクリプト
    /// </summary>
    public class EnemyWeaponColliderEffect : UnityEngine.MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("ゲームオブジェクト配列")]
            private UnityEngine.GameObject[] m_ObjArray;
            [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("パーティクルシステム")]
            private UnityEngine.ParticleSystem m_Particle;
            [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("オーディオソース")]
            private UnityEngine.AudioClip m_AudioClip;

            /// <summary>
            /// 設定されたゲームオブジェクトかチェック
            /// </summary>
            public bool Check(UnityEngine.GameObject obj)
            {
                // Compares by object identity; an entry with an empty array never matches.
                for (int a = 0; a < m_ObjArray.Length; a++)
                {
                    if (m_ObjArray[a] == obj)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// イベント実行
            /// </summary>
            public void Event(UnityEngine.AudioSource audioSource)
            {
                EmitParticle();

                PlaySE(audioSource);
            }

            private void EmitParticle()
            {
                if (m_Particle == null)
                {
                    return;
                }

                // A fixed burst of 100 particles per contact, whatever the impact speed.
                m_Particle.Emit(100);
            }

            private void PlaySE(UnityEngine.AudioSource audioSource)
            {
                // PlayOneShot lets overlapping hits layer instead of cutting each other off.
                audioSource.PlayOneShot(m_AudioClip);
            }
        }

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("データ配列")]
        private Data[] m_DataArray;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("オーディオソース")]
        private UnityEngine.AudioSource m_AudioSource;

        private void OnTriggerEnter(UnityEngine.Collider other)
        {
            // Stops at the first match, so an object listed in two entries plays only the earlier
            // entry's effect.
            for (int a = 0; a < m_DataArray.Length; a++)
            {
                if (m_DataArray[a].Check(other.gameObject))
                {
                    m_DataArray[a].Event(m_AudioSource);
                    return;
                }
            }
        }
    }
}
