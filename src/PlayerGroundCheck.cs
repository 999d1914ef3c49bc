/*
 * Casts a ray straight down from the player's position for up to 2 units. On a hit it returns the
 * object and the hit point; on a miss it returns null and the player's own position, so both
 * outputs are always set.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーが立っている地面を調べる
    public static class PlayerGroundCheck
    {
        // 地面を調べる距離(プレイヤーの中心から下へ)
        const float m_Distance = 2f;

        /// <summary>
        /// 足元の地面オブジェクトと地面の座標を取得(地面がなければnullとプレイヤーの座標)
        /// </summary>
        public static void GetGround(Transform player, out GameObject ground, out Vector3 groundPos)
        {
            // 真下にレイを飛ばす
            if (Physics.Raycast(player.position, Vector3.down, out RaycastHit hit, m_Distance))
            {
                ground = hit.collider.gameObject;
                groundPos = hit.point;
                return;
            }

            ground = null;
            groundPos = player.position;
        }
    }
}
