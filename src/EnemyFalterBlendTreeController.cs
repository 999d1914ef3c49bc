/*
 * Sets FalterZ and FalterX to the direction from the player to the enemy in the enemy's own axes;
 * a player straight ahead gives Z = -1 and X = 0.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyFalterBlendTreeController
    {
        public static void SetParameter(Animator anim)
        {
            Vector3 dir = anim.transform.position - PlayerManager.m_GroundPos;

            // 敵の前方との角度を計算
            float Z = Vector3.Dot(dir.normalized, anim.transform.forward);
            float X = Vector3.Dot(dir.normalized, anim.transform.right);
            // アニメーターのパラメータにセット
            anim.SetFloat("FalterZ", Z);
            anim.SetFloat("FalterX", X);
        }
    }
}
