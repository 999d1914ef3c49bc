/*
 * Spent casing that a pool activates at a given pose. On activation physics launches it forward,
 * and it plays its clip on every collision. After five seconds it deactivates itself so the pool
 * can reuse it. OnEnable turns physics on and OnDisable sets the body back to kinematic.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Guarantees an AudioSource exists, so the GetComponent call in Start finds one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class EmptyCartridge : MonoBehaviour
    {
        #region 変数定義

        [Header("オーディオソース")]
        [SerializeField]
        private AudioSource m_AudioSource;

        [Header("リジッドボディ")]
        [SerializeField]
        private Rigidbody m_Rb;

        /// <summary>
        /// Seconds since the last activation. OnEnable resets it and Update compares it with 5.
        /// </summary>
        private float m_Time;

        #endregion

        #region プロパティ

        #endregion

        #region Unity組込み関数

        private void Start()
        {
            // 設定
            m_AudioSource = GetComponent<AudioSource>();
            // OnEnable runs before Start on the first activation, so the first enable relies on
            // m_Rb already being set in the inspector.
            m_Rb          = GetComponent<Rigidbody>();
        }

        private void OnEnable()
        {
            // 物理挙動
            m_Rb.isKinematic = false;
            // The impulse uses the forward axis that Discharge set, because Discharge places the
            // object before it activates it.
            m_Rb.AddForce(transform.forward * 3, ForceMode.Impulse); // 前方に飛ばす

            // 初期化
            m_Time = 0;
        }

        private void Update()
        {
            // 設定秒数経過したら
            m_Time += Time.deltaTime;
            // With a 0.02 s frame time the casing disappears after about 250 frames.
            if (m_Time >= 5)
            {
                // 非アクティブ化
                gameObject.SetActive(false);
            }
        }

        private void OnDisable()
        {
            // 初期化
            m_Rb.isKinematic = true; // IsKinematicをtrueにすることで物理挙動をさせなくする
        }

        /// <summary>
        /// 衝突判定
        /// </summary>
        /// <param name="collision"></param>
        private void OnCollisionEnter(Collision collision)
        {
            m_AudioSource.PlayOneShot(m_AudioSource.clip); // 金属と衝突したときのSE
        }

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 薬莢排出
        /// </summary>
        public void Discharge(Transform pos)
        {
            transform.SetPositionAndRotation(pos.position, pos.rotation);
            // Activation triggers OnEnable, which launches the casing from the pose just set.
            gameObject.SetActive(true);
        }

        #endregion
    }
}
