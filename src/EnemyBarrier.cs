/*
 * Deals 10 damage to the Player-tagged collider on every physics step it stays inside this
 * trigger, so damage per second follows the fixed timestep.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyBarrier : MonoBehaviour
    {
        /// <summary>
        /// プレイヤーがバリアに触れたらダメージを与える
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                PlayerDamageReceiver.instance.Damage(10f);
            }
        }
    }
}
