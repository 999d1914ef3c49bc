/*
 * Animates blend shapes 5 and 6 of m_Skin in an endless rise-and-fall cycle whose pace follows the
 * Animator's velocity. Initialize runs the base setup first and then starts the BreastEvent
 * coroutine, which ends at once unless m_Activator names one of the two listed enemies.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_Breast : EnemyController_Citizen
    {
        // BlendShapeインデックス
        const int m_LeftBreast = 5;

        const int m_RightBreast = 6;

        const int m_BreastShakingSpeed = 100;

        //////////

        public override void Initialize<T>(T activator)
        {
            base.Initialize(activator);

            // 振動イベント起動
            StartCoroutine(BreastEvent());
        }

        //////////

        // 振動イベント
        IEnumerator BreastEvent()
        {
            // 「女性のみ」の条件抹消
            if (m_Activator.m_EnemyName != EnemyName.女性警官 && m_Activator.m_EnemyName != EnemyName.女性囚人)
            {
                yield break;
            }

            // BlendShapeウェイト値
            float blendWeight = 0.0f;

            while (true)
            {
                // 速度に比例して振動
                while (blendWeight < m_BreastShakingSpeed)
                {
                    // The step per frame is deltaTime × speed × 100. At 2 units/s and 60 fps each
                    // frame adds about 3.3, so a rise from 0 to 100 takes about 30 frames. At zero
                    // velocity the weight holds where it is.
                    blendWeight += Time.deltaTime * m_Anim.velocity.magnitude * m_BreastShakingSpeed;
                    m_Skin.SetBlendShapeWeight(m_LeftBreast, blendWeight);
                    m_Skin.SetBlendShapeWeight(m_RightBreast, blendWeight);
                    yield return null;
                }

                // 静止まで戻る
                while (blendWeight > 0.0f)
                {
                    blendWeight -= Time.deltaTime * m_Anim.velocity.magnitude * m_BreastShakingSpeed;
                    m_Skin.SetBlendShapeWeight(m_LeftBreast, blendWeight);
                    m_Skin.SetBlendShapeWeight(m_RightBreast, blendWeight);
                    yield return null;
                }

                yield return null;
            }
        }
    }
}
