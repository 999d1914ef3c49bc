/*
 * A normal receiver whose armor pieces absorb gun and melee hits first. Initialize runs the base
 * setup, then initializes each armor with the enemy's name. A hit on an armor object damages that
 * armor and calls Found on the controller. Any other hit goes to the body-part helpers, and thrown
 * weapons bypass armor entirely.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyDamageReceiverDerive_Armor : EnemyDamageReceiverDerive_Normal
    {
        [Header("装甲配列")]

        public EnemyArmor[] m_ArmorArray; // 装甲配列

        [Header("オーディオソース(装甲)")]

        [SerializeField] private AudioSource m_AudioSource_Armor;

        [Header("パーティクルシステム")]

        [SerializeField] private ParticleSystem m_Particle;

        /// <summary>
        /// 初期化関数
        /// </summary>
        public override void Initialize()
        {
            // The base call fills the body-part array before armor setup, so both the armor path
            // and the body path work afterwards.
            base.Initialize();

            // 部位初期化
            for (int i = 0; i < m_ArmorArray.Length; i++)
            {
                m_ArmorArray[i].Init(m_Controller.GetEnemyName());
            }
        }

        /// <summary>
        /// 銃ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        public override void GunDamage(RaycastHit hit, float atk, float ran, int cri)
        {
            // 装甲がヒットしているか
            if (HitArmor(hit, m_ArmorArray, out EnemyArmor armor))
            {
                // The armor takes the full distance-scaled damage, with no body-part multiplier.
                armor.Damage(CalcGunDamage(atk, ran, hit.distance, cri), m_AudioSource_Armor, m_Particle);
                m_Controller.Found(); // 攻撃を受けたので発見状態にする
            }
            else
            {
                int damage = CalcGunDamage(atk, ran, hit.distance, cri);
                DamageByGun(hit, damage);
            }
        }

        /// <summary>
        /// 近接武器ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        public override bool MeleeDamage(RaycastHit hit, float atk)
        {
            // 装甲がヒットしているか
            if (HitArmor(hit, m_ArmorArray, out EnemyArmor armor))
            {
                // The attack is truncated to int, so 12.7 becomes 12. An armor hit still counts as
                // a landed melee hit.
                armor.Damage((int)atk, m_AudioSource_Armor, m_Particle);
                m_Controller.Found(); // 攻撃を受けたので発見状態にする
                return true;
            }
            else
            {
                return DamageByMelee(hit, (int)atk);
            }
        }

        public override void ThrowDamage(float atk)
        {
            // Thrown damage ignores armor and reaches the controller unscaled.
            Damage((int)atk);
        }
    }
}
