/*
 * Handles the camera dip on landing and plays the landing sound. The Landing coroutine raises the
 * offset from 0 to m_BobAmount over m_BobDuration, then brings it back over the same time. Offset
 * exposes the current value, which PlayerHeadBob subtracts from the camera height.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    // 着地時にカメラを沈ませて戻す
    [System.Serializable]
    public class PlayerLanding
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("沈む時間(秒)")]
        [SerializeField] float m_BobDuration = 0.15f;

        [Header("沈む量")]
        [SerializeField] float m_BobAmount = 0.1f;

        [Header("オーディオソース")]
        [SerializeField] AudioSource m_AudioSource = default;

        [Header("着地音")]
        [SerializeField] AudioClip m_LandingSound = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // 現在の沈み量
        float m_Offset;

        // 現在の沈み量を返す
        public float Offset()
        {
            return m_Offset;
        }

        // 着地時の揺れ(沈んで戻る)
        public IEnumerator Landing()
        {
            // 沈む
            float t = 0f;
            while (t < m_BobDuration)
            {
                // The offset is computed from t before t is advanced, so the first frame gives 0.
                // With the defaults, the dip reaches its full 0.1 after 0.15 seconds.
                m_Offset = Mathf.Lerp(0f, m_BobAmount, t / m_BobDuration);
                t += Time.deltaTime;
                yield return null;
            }

            // 戻る
            t = 0f;
            while (t < m_BobDuration)
            {
                m_Offset = Mathf.Lerp(m_BobAmount, 0f, t / m_BobDuration);
                t += Time.deltaTime;
                yield return null;
            }

            // Each loop stops before t reaches the duration, so the last value written is just
            // above zero; this line sets the resting offset to exactly 0.
            m_Offset = 0f;
        }

        // 着地音再生
        public void PlayLandingSound()
        {
            m_AudioSource.PlayOneShot(m_LandingSound);
        }
    }
}
