/*
 * Tracks one body part's remaining HP. On a raycast hit whose transform carries that part's tag,
 * it subtracts the damage and reports the part's multiplier. At the hit that empties the part, it
 * also reports the EnemyBaseData rules for instant death, breaking, weapon loss and crawling.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 敵の各部位のHP
    /// </summary>
    public class EnemyBodyData
    {
        private readonly EnemyBodyParts m_EnemyBodyParts;

        private int m_SubHP;

        private readonly float m_Multiplier;
        
        public EnemyBodyData(EnemyBodyParts enemyBodyParts, int subHP, float multiplier)
        {
            m_EnemyBodyParts = enemyBodyParts;
            m_SubHP = subHP;
            m_Multiplier = multiplier;
        }
        
        /// <summary>
        /// Outputs start at neutral values. An emptied part returns false at once, so the flags
        /// rise only on the depleting hit. True means the tag matched, whether or not HP ran out,
        /// and the damage is subtracted unscaled.
        /// </summary>
        public bool Damage(RaycastHit hit, int damage, EnemyName enemyName, out float multiplier, out bool instanceDeath, out bool destruction, out bool lostWeapon, out bool crawling)
        {
            multiplier = 1;
            instanceDeath = false;
            destruction = false;
            lostWeapon = false;
            crawling = false;
            
            if(m_SubHP <= 0)
            {
                return false;
            }
            
            string tag = EnemyBaseData.GetEnemyBodyParts(m_EnemyBodyParts); // 当該部位のタグ

            if(hit.transform.CompareTag(tag))
            {
                m_SubHP -= damage;

                if(m_SubHP <= 0)
                {
                    instanceDeath = EnemyBaseData.GetInstanceDeath(enemyName, m_EnemyBodyParts);
                    destruction = EnemyBaseData.GetPartsDestruction(enemyName, m_EnemyBodyParts);
                    lostWeapon = EnemyBaseData.GetLostWeapon(enemyName, m_EnemyBodyParts);
                    crawling = EnemyBaseData.GetCrawling(enemyName, m_EnemyBodyParts);
                }
                
                multiplier = m_Multiplier;
                return true;
            }

            return false;
        }
    }
}
