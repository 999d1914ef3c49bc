/*
 * A standalone receiver variant keyed on a weak-point name rather than body-part data. Initialize
 * records the name, sets m_NoWeakness from whether the name is null, and hands the blood particle
 * to the SetParticle hook. The damage methods are empty virtual hooks. Its static CalcGunDamage
 * takes the critical effect as a float multiplier supplied by the caller instead of rolling one
 * itself.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyDamageReceiverBase : MonoBehaviour
    {
        [Header("敵コントローラー(基底クラス)")]
        public EnemyControllerDerive_Normal m_Controller;

        [HideInInspector] public string m_WeakPoint; // 対象の弱点部位
        [HideInInspector] public bool m_NoWeakness; // 弱点が無い敵かどうか

        /// <summary>
        /// 初期化関数
        /// 子クラスの EnemyDamageReceiverDerive___ を使う
        /// </summary>
        /// <param name="str">弱点部位の名称</param>
        /// <param name="particle">血パーティクル</param>
        public virtual void Initialize(string str, ParticleSystem particle)
        {
            // 弱点部位を取得
            m_WeakPoint = str;

            // 敵の弱点部位に str があるかどうか調べる
            if (m_WeakPoint != null)
            {
                m_NoWeakness = false;
            }
            else
            {
                // Only a null name marks the enemy as having no weak point.
                m_NoWeakness = true;
            }

            // パーティクルセット
            SetParticle(particle);
        }

        public virtual void SetParticle(ParticleSystem particle)
        {
            // 無し
        }

        public virtual void GunDamage(bool hitWeakPoint, float atk, float ran, int cri, float dist)
        {
            // 無し
        }

        public virtual void MeleeDamage(bool hitWeakPoint, float atk)
        {
            // 無し
        }

        public virtual void ThrowDamage(float atk)
        {
            // 無し
        }

        public static bool Critical(int cri)
        {
            // クリティカル判定
            if (UnityEngine.Random.Range(0, 100) <= cri)
            {
                // This version uses <=, and Random.Range gives 0 to 99. So cri 10 succeeds on 11
                // values in 100, and cri 0 still succeeds on one.
                return true;
            }

            return false;
        }

        public static int CalcGunDamage(float atk, float ran, float dist, float multiplier)
        {
            float final = 1.0f - (dist / ran);

            if (final < 0.1f)
            {
                // The same 0.1 floor applies as in the abstract version. For example, atk 40, ran
                // 50, dist 10 and multiplier 1.5 give 0.8 × 40 × 1.5 = 48.
                return (int)(atk * 0.1f * multiplier);
            }
            else
            {
                return (int)(atk * final * multiplier);
            }
        }
    }
}
