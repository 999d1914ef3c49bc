/*
 * Makes an object a trap that deals 10000 damage to the player on contact while enabled. It turns
 * its mesh collider into a trigger and plays its sound on enable, and undoes both on disable.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 無条件アウトにできる罠
    /// </summary>
    public class InstanceDeathTrap : MonoBehaviour
    {
        [Header("メッシュコライダー")] 
        [SerializeField] MeshCollider m_MeshCollider;

        [Header("オーディオソース")]
        [SerializeField] AudioSource m_AudioSource;

        [Header("音源ループ")]
        [SerializeField] bool m_Loop;

        [Header("プレイヤーに衝突したか?")]
        [SerializeField] bool m_Hit;

		/// <summary>
		/// convex is set before isTrigger because Unity only supports triggers on convex mesh
		/// colliders; OnDisable clears them in the reverse order.
		/// </summary>
		private void OnEnable()
		{
			//コライダーをトリガー化させる
			m_MeshCollider.convex = true;
			m_MeshCollider.isTrigger = true;

			//ループ設定転記
			m_AudioSource.loop = m_Loop;

			//効果音再生
			m_AudioSource.Play();
		}

		private void OnDisable()
		{
			//コライダー非トリガー化させる
			m_MeshCollider.isTrigger = false;
			m_MeshCollider.convex = false;

			//ループ解除
			m_AudioSource.loop = false;

			//効果音停止
			m_AudioSource.Stop();
		}

		private void OnTriggerEnter(Collider other)
        {
            if(other.CompareTag("Player"))
            {
                // m_Hit limits the trap to one hit. Nothing here clears it, so disabling and
                // re-enabling the trap does not rearm it.
                if(m_Hit)
                {
                    return;
                }

                //ダメージを与える
                PlayerDamageReceiver.instance.Damage(10000f);
                m_Hit = true;
            }
        }
    }
}
