using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Guns and melee go through the body part table; throws deal flat damage.
    /// </summary>
    public class EnemyDamageReceiverDerive_HangedMan : EnemyDamageReceiverAbstract
    {
        /// <summary>
        /// 銃ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        /// <param name="ran">候補可能が使用した武器の射程</param>
        /// <param name="cri">候補可能が使用した武器のクリティカル確率</param>
        public override void GunDamage(RaycastHit hit, float atk, float ran, int cri)
        {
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
            // ダメージ判定
            return DamageByMelee(hit, (int)atk); // ダメージ判定を行った結果を返す
        }

        public override void ThrowDamage(float atk)
        {
            Damage((int)atk);
        }
    }
}
