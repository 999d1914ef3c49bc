/*
 * Feeds attack-selection parameters to an Animator. SetParameter writes the distance from the
 * animator's object to the player's ground position, plus a 0/1 crouch flag. GetDistance turns a
 * squared range back into a plain distance.
 */
using UnityEngine;

namespace ZaldaLia
{
    public static class EnemyAttackBlendTreeController
    {
        public static void SetParameter(Animator anim)
        {
            //自身とプレイヤーとの距離
            float dis = Vector3.Distance(anim.transform.position, PlayerManager.m_GroundPos);
            //アニメーターに設定
            anim.SetFloat($"Distance", dis);

            // PlayerCrouch is 1 only in the 屈む mode; every other move mode gives 0.
            if (PlayerMove.m_CurMode != PlayerMove.MoveMode.屈む)
            {
                anim.SetFloat($"PlayerCrouch", 0);
            }
            else
            {
                anim.SetFloat($"PlayerCrouch", 1);
            }
        }
        private static float GetDistance(int sqrAttackStartMaxRange)
        {
            float dis;
            // Only perfect squares from 1 to 100 map to their root, so 49 gives 7; any other
            // value, such as 50 or 0, falls to the default of 1.
            switch (sqrAttackStartMaxRange)
            {
                case 1:
                    dis = 1.0f;
                    break;
                case 4:
                    dis = 2.0f;
                    break;
                case 9:
                    dis = 3.0f;
                    break;
                case 16:
                    dis = 4.0f;
                    break;
                case 25:
                    dis = 5.0f;
                    break;
                case 36:
                    dis = 6.0f;
                    break;
                case 49:
                    dis = 7.0f;
                    break;
                case 64:
                    dis = 8.0f;
                    break;
                case 81:
                    dis = 9.0f;
                    break;
                case 100:
                    dis = 10.0f;
                    break;
                default:
                    dis = 1.0f;
                    break;

            }
            return dis;
        }
    }
}
