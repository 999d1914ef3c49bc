/*
 * Times one decal projector, using its own enabled flag to mark it as in use. Set places and
 * enables it. After five seconds of Update it turns the projector off, detaches from its parent
 * and disables itself, which makes it available again.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ProjectorController : MonoBehaviour
    {
        [Header("プロジェクター")]
        [SerializeField] Projector m_Projector;

        float m_TimeCounter = 0;

        void OnEnable()
        {
            m_Projector.enabled = true;
        }

        void Update()
        {
            m_TimeCounter += Time.deltaTime;

            // Detaching once five seconds pass keeps the idle decal from following the object it
            // was last attached to.
            if (m_TimeCounter >= 5.0f)
            {
                m_Projector.enabled = false;
                transform.parent = null;
                enabled = false;
            }
        }

        void OnDisable()
        {
            m_Projector.enabled = false;
        }

        /// <summary>
        /// 使用できる状態かを返す
        /// </summary>
        public bool GetAvailability()
        {
            if (!enabled)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 位置と向きを指定して、使用できるようにする
        /// </summary>
        public void Set(Vector3 pos, Vector3 dir)
        {
            transform.position = pos;
            transform.forward = dir;
            // Resetting the counter restarts the five seconds even when a projector that is still
            // active is reused.
            m_TimeCounter = 0;
            enabled = true;
        }

        /// <summary>
        /// 親を設定
        /// </summary>
        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }
    }
}
