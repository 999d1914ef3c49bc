using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /// <summary>
    /// Tracks one armor piece's visibility and hit points. Init shows m_ArmorObj only for the
    /// configured enemy name and refills HP. Damage subtracts each hit, plays particles and sounds,
    /// and hides the armor once HP reaches zero.
    /// </summary>
    [System.Serializable]
    public class EnemyArmor
    {
        [SerializeField, Header("敵名")] EnemyName m_EnemyName = default;
        [Header("装甲")] public GameObject m_ArmorObj = default;
        private const int m_ArmorMaxHP = 1000;

        public int ArmorHP { get; private set; }
        public void Init(EnemyName enemyName)
        {
            //装備していなければ装備させる
            if (enemyName == m_EnemyName)
            {
                if (m_ArmorObj.activeSelf == false)
                {
                    m_ArmorObj.SetActive(true);
                }
            }
            //装備していれば脱ぐ
            else
            {
                if (m_ArmorObj.activeSelf == true)
                {
                    m_ArmorObj.SetActive(false);
                }
            }

            // HP is refilled to 1000 even when the armor is hidden for a non-matching enemy.
            ArmorHP = m_ArmorMaxHP;
        }
        /// <summary>
        /// 被ダメージ、パーティクルとSE
        /// </summary>
        /// <param name="damage"></param>
        public void Damage(int damage, AudioSource source, ParticleSystem ps)
        {
            ArmorHP -= damage;
            //パーティクルを発生させる
            ps.Emit(100);
            //damage後装置が壊れているか
            source.PlayOneShot(SoundManager.instance.m_SeArray[(int)SE.敵のアーマーの装着音]);
            // HP is not clamped: from 1000, three hits of 400 give 600, 200, then -200, which
            // enters this block; later hits keep it at or below zero.
            if (ArmorHP <= 0)
            {
                ps.Emit(100);
                source.PlayOneShot(SoundManager.instance.m_SeArray[(int)SE.敵のアーマーの破壊音]);
                //追加音と消去
                m_ArmorObj.SetActive(false);
            }
        }
    }
}
