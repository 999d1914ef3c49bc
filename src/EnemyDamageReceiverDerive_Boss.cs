/*
 * A receiver whose damage can be switched off through m_DamageNullification, which
 * SwitchDamageNullification sets. While the flag is true, gun and thrown hits are ignored and
 * melee reports no hit. Otherwise, gun and melee go through the body-part helpers and thrown
 * damage goes straight to the controller.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyDamageReceiverDerive_Boss : EnemyDamageReceiverAbstract
    {
        /// <summary>
        /// Public, so the Inspector can also set it. False lets damage through.
        /// </summary>
        public bool m_DamageNullification; // ダメージ無効化状態かどうか

        /// <summary>
        /// 銃ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        public override void GunDamage(RaycastHit hit, float atk, float ran, int cri)
        {
            if (m_DamageNullification)
            {
                return;
            }

            // ダメージを与える
            int damage = CalcGunDamage(atk, ran, hit.distance, cri);
            DamageByGun(hit, damage);
        }

        /// <summary>
        /// 近接武器ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        public override bool MeleeDamage(RaycastHit hit, float atk)
        {
            if (m_DamageNullification)
            {
                // False tells the caller the melee swing did not land.
                return false;
            }

            // ダメージ判定
            return DamageByMelee(hit, (int)atk); // ダメージ判定を行った結果を返す
        }

        public override void ThrowDamage(float atk)
        {
            if (m_DamageNullification)
            {
                return;
            }

            Damage((int)atk);
        }

        public override void SwitchDamageNullification(bool b)
        {
            m_DamageNullification = b;
        }
    }
}
