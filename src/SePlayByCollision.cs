/*
 * Plays the AudioSource's assigned clip when this object collides while its rigidbody has any
 * speed, and only when that source is not already playing, so rapid repeated contacts do not stack
 * the sound.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 衝突時にSeを発生するクラス
    /// </summary>
    public class SePlayByCollision : MonoBehaviour
    {
        [Header("オーディオソース")]
        [SerializeField] AudioSource m_AudioSource;

        [Header("リジッドボディ")]
        [SerializeField] Rigidbody m_Rigidbody;

        // 衝突時
        private void OnCollisionEnter(Collision collision)
        {
            if (m_Rigidbody.velocity.magnitude > 0 && m_AudioSource.isPlaying == false)
            {
                m_AudioSource.PlayOneShot(m_AudioSource.clip);
            }
        }
    }
}
