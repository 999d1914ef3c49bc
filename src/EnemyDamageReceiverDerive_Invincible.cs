/*
 * A receiver that passes zero as the damage amount on every path. Gun and thrown hits call
 * Damage(0). Melee runs the body-part lookup with 0 damage, so it still reports whether a part was
 * hit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class EnemyDamageReceiverDerive_Invincible : EnemyDamageReceiverAbstract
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
            Damage(0);
        }

        /// <summary>
        /// 近接武器ダメージ判定を行う関数
        /// </summary>
        /// <param name="hit">レイ(Raycast)がヒットしたオブジェクトの情報(位置とか)</param>
        /// <param name="atk">候補可能が使用した武器の攻撃力</param>
        public override bool MeleeDamage(RaycastHit hit, float atk)
        {
            // Zero times any part multiplier stays zero. However, DamageByMelee still processes
            // part flags such as instant kill and parts destruction.
            return DamageByMelee(hit, 0);
        }

        public override void ThrowDamage(float atk)
        {
            Damage(0);
        }
    }
}
