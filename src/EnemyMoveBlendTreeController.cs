using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    public class EnemyMoveBlendTreeController
    {
        /// <summary>
        /// 自分のローカル空間基準で速度（velocity）を求め、
        ///以下の地面の法線をベクトルから取り除く
        ///Forward と Turn をAnimatorに渡す際、値は 滑らかに補完(damping)
        /// NavMeshAgentのvelocity にはわずかな揺れやノイズ（微小な振動）が含まれることがある
        /// 特にNavMeshの更新が60fpsと揃っていない、地形が傾斜しているなどの場合に顕著
        /// 
        /// | Forward | スピード寄与            |
        /// | Turn    | Arctan 補正で方向補完    |
        /// | Extra   | ヨー余剰回転さらに回転方向を変更|
        /// | Dampen  | フレームレート依存緩和  |
        /// </summary>
        /// <param name="agent"></param>
        /// <param name="anim"></param>
        public static void SetFloat(NavMeshAgent agent, Animator anim)
        {
            // ローカルな速度（ローカル空間 → 法線補正）
            Vector3 vel = agent.desiredVelocity;
            // Caps the length at 1 so Forward stays within 0 to 1 for the blend tree, while slower
            // speeds keep their smaller length.
            if (vel.magnitude > 1f) vel.Normalize();

            vel = agent.transform.InverseTransformDirection(vel);
            Vector3 groundNormal = GetGroundNormal(agent.transform);
            // Removes the slope component so walking uphill does not feed vertical speed into
            // Forward and Turn.
            vel = Vector3.ProjectOnPlane(vel, groundNormal);

            //Forward超感度、小刻み移動段差越え…寄与、影響を和らげる
            float forward = vel.z;
            anim.SetFloat($"Forward", forward, 0.1f, Time.deltaTime);

            //寄与、影響が大きい
            float turn = Mathf.Atan2(vel.x, vel.z);
            // Turn値もダンピングを追加してなめらかに
            anim.SetFloat($"Turn", turn, 0.1f, Time.deltaTime);

            ApplyExtraTurnRotation(forward, turn, agent.transform);
        }

        /// <summary>
        /// 上からRayを飛ばして、敵の地面の法線を取得
        /// </summary>
        /// <returns></returns>
        private static Vector3 GetGroundNormal(Transform enemy)
        {
            // Starts 0.1 above the feet so the ray does not begin inside the floor; reaches only
            // 1.0 down, and flat up is used when nothing is hit.
            if (Physics.Raycast(enemy.position + Vector3.up * 0.1f, Vector3.down, out RaycastHit hit, 1.0f))
            {
                return hit.normal;
            }
            return Vector3.up;
        }

        /// <summary>
        /// 余剰の回転補正を更に加える
        /// </summary>
        /// <param name="forward"></param>
        /// <param name="turn"></param>
        /// <param name="enemy"></param>
        private static void ApplyExtraTurnRotation(float forward, float turn, Transform enemy)
        {
            // Turn rate scales from 180 degrees per second when standing to 360 at full forward
            // speed; at forward 0.5 it is 270.
            float extraRotation = Mathf.Lerp(180f, 360f, forward);
            enemy.Rotate(0, turn * extraRotation * Time.deltaTime, 0);
        }
    }
}
