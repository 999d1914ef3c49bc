/*
 * Pools three kinds of blood particle effects. Each pool starts from systems placed in the scene
 * and grows with clones created on demand. Each effect method takes an inactive system from its
 * pool, positions it and activates it. It then starts a coroutine that plays the system and, once
 * the system stops, deactivates it and returns it to this object's position. That coroutine
 * re-parents the system under child 1, 2 or 3 of this object, depending on the effect. Being
 * inactive is the only marker that a pooled system is free to reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Expects at least four children, because the effect coroutine re-parents finished systems to
    /// children 1, 2 and 3.
    /// </summary>
    public class ParticleSystemContainer : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other scripts can request effects; a later Awake on another container
        /// replaces it.
        /// </summary>
        public static ParticleSystemContainer instance;

        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("血飛沫配列")]
        public ParticleSystem[] m_BloodSplatterArray;
        [Header("血だまり配列")]
        public ParticleSystem[] m_SpreadingBloodArray;
        [Header("大出血配列")]
        public ParticleSystem[] m_HeavyBleedArray;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        void Awake()
        {
            // インスタンス登録
            instance = this;
        }

        // 血飛沫演出
        public void BloodSplatter(Transform target, Vector3 pos, Vector3 normal)
        {
            // オブジェクトプールから取得
            ParticleSystem ps = GetParticle(m_BloodSplatterArray, ref m_BloodSplatterCloneList);

            // 座標
            ps.transform.position = pos;
            // 角度
            ps.transform.forward = normal;
            // 親を設定(敵)
            ps.transform.SetParent(target);

            // アクティブ化
            ps.gameObject.SetActive(true);

            // コルーチン開始
            StartCoroutine(Effect(ps, 1));
        }

        // 血だまり演出
        public void SpreadingBlood(Vector3 targetPos)
        {
            // オブジェクトプールから取得
            ParticleSystem ps = GetParticle(m_SpreadingBloodArray, ref m_SpreadingBloodCloneList);

            // 座標
            ps.transform.position = targetPos;

            // アクティブ化
            ps.gameObject.SetActive(true);

            // コルーチン開始
            StartCoroutine(Effect(ps, 2));
        }

        // 大出血演出
        public void HeavyBleed(Vector3 targetPos)
        {
            // オブジェクトプールから取得
            ParticleSystem ps = GetParticle(m_HeavyBleedArray, ref m_HeavyBleedCloneList);

            // 座標
            ps.transform.position = targetPos;

            // アクティブ化
            ps.gameObject.SetActive(true);

            // コルーチン開始
            StartCoroutine(Effect(ps, 3));
        }

        /// <summary>
        /// Returns the first inactive system, checking the scene-placed array before the clone
        /// list. When every one is active, it clones psArray[0], so psArray needs at least one
        /// element. The caller must activate the returned system straight away, or the next request
        /// will hand out the same one again.
        /// </summary>
        ParticleSystem GetParticle(ParticleSystem[] psArray, ref List<ParticleSystem> psList)
        {
            // ヒエラルキーに配置させておいたものを走査
            for (int i = 0; i < psArray.Length; ++i)
            {
                // 非アクティブであれば
                if (!psArray[i].gameObject.activeSelf)
                {
                    // 返す
                    return psArray[i];
                }
            }

            // クローンリストを走査
            for (int i = 0; i < psList.Count; ++i)
            {
                // 非アクティブであれば
                if (!psList[i].gameObject.activeSelf)
                {
                    // 返す
                    return psList[i];
                }
            }

            // クローン生成
            ParticleSystem ps = Instantiate(psArray[0]);
            // リストに加える
            psList.Add(ps);
            // The new clone is reused by later calls once its effect ends, so each pool grows only
            // to its peak number of effects playing at once.
            return ps;
        }

        // エフェクト再生
        IEnumerator Effect(ParticleSystem ps, int index)
        {
            // 再生
            ps.Play();

            // 再生中なら
            while (ps.isPlaying)
            {
                // 待機
                yield return null;
            }

            // パーティクルを終了させる処理

            // 非アクティブ化
            ps.gameObject.SetActive(false);
            // 自分の座標に戻す
            ps.transform.SetPositionAndRotation(transform.position, transform.rotation);
            // 親を戻す
            ps.transform.SetParent(transform.GetChild(index));
        }

        /// <summary>
        /// These lists only grow. Clones are kept and reused, never destroyed here.
        /// </summary>
        List<ParticleSystem> m_BloodSplatterCloneList = new List<ParticleSystem>();
        List<ParticleSystem> m_SpreadingBloodCloneList = new List<ParticleSystem>();
        List<ParticleSystem> m_HeavyBleedCloneList = new List<ParticleSystem>();
    }

}
