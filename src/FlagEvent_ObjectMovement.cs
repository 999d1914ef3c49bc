/*
 * Moves one transform to a fixed position in world or local space. Start snaps it there when
 * CheckFlag passes. Execute repeats the check, then either snaps the object or starts a coroutine
 * that lerps it from where it is over 1 / m_Speed seconds of scaled time. m_Local decides both how
 * m_TargetPosition is read and which coroutine runs.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_ObjectMovement : FlagEventBase
    {
        #region Head - 対象のオブジェクト

        [Header("対象")]
        [SerializeField] private Transform m_TargetObj;

        #endregion

        #region Head - 移動先
        [Header("移動先")]
        [SerializeField] private Vector3 m_TargetPosition;
        #endregion

        #region Head - ローカル座標で移動するか?

        [Header("ローカル座標で移動するか?")]
        [SerializeField] private bool m_Local;

        #endregion

        #region Head - 即時移動

        [Header("即時移動?")]
        [SerializeField] private bool m_Immediately;

        #endregion

        #region Head - 移動スピード

        [Header("移動スピード")]
        [SerializeField] private float m_Speed = 1f;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                if (!m_Local)
                {
                    m_TargetObj.position = m_TargetPosition;
                }
                else
                {
                    m_TargetObj.localPosition = m_TargetPosition;
                }
            }
        }

        public override void Execute()
        {
            // When the flag check fails, nothing moves, not even with m_Immediately set.
            if (!CheckFlag()) return;

            if (!m_Local)
            {
                if (!m_Immediately)
                {
                    StartCoroutine(MoveByWorld());
                }
                else
                {
                    m_TargetObj.position = m_TargetPosition;
                }
            }
            else
            {
                if (!m_Immediately)
                {
                    StartCoroutine(MoveByLocal());
                }
                else
                {
                    m_TargetObj.localPosition = m_TargetPosition;
                }
            }
        }

        private IEnumerator MoveByWorld()
        {
            // The start point is captured once, so anything else that moves the object during the
            // lerp is overwritten each frame.
            var from = m_TargetObj.position;
            var to = m_TargetPosition;

            float elapsedTime = 0f;

            // Progress is 1 divided by m_Speed seconds. At speed 2 the move takes 0.5 s. After the
            // last frame the object is set exactly on the target.
            while (elapsedTime < 1f)
            {
                m_TargetObj.position = Vector3.Lerp(from, to, elapsedTime);

                elapsedTime += Time.deltaTime * m_Speed;

                yield return null;
            }

            m_TargetObj.position = to;
        }

        /// <summary>
        /// Same as MoveByWorld but on localPosition, so the object's path moves with its parent.
        /// </summary>
        private IEnumerator MoveByLocal()
        {
            var from = m_TargetObj.localPosition;
            var to = m_TargetPosition;

            float elapsedTime = 0f;

            while (elapsedTime < 1f)
            {
                m_TargetObj.localPosition = Vector3.Lerp(from, to, elapsedTime);

                elapsedTime += Time.deltaTime * m_Speed;

                yield return null;
            }

            // The final snap covers the last frame, where elapsed time stopped short of 1.
            m_TargetObj.localPosition = to;
        }
    }
}
