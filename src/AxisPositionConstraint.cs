/*
 * Makes this object copy one world-space coordinate (X, Y or Z) from a target transform on every
 * physics step, while leaving its other two coordinates unchanged. Start picks one axis-specific
 * handler and stores it in a delegate, and FixedUpdate only invokes that delegate. Each handler
 * checks the target's coordinate against optional lower and upper bounds. When the coordinate
 * falls outside them, the handler returns early and the follower keeps its last position.
 */
using UnityEngine;

namespace ZaldaLia
{
    // 特定の座標のみを追随させるスクリプト
    // X/Y/Z軸 の座標のみ
    public class AxisPositionConstraint : MonoBehaviour
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("追随対象")]
        [SerializeField] Transform m_Target = default;

        /// <summary>
        /// Read only once, in Start. Changing the axis after Start does not switch the handler that
        /// is already stored.
        /// </summary>
        [Header("軸")]
        [SerializeField] Axis m_Axis = default;

        /// <summary>
        /// A value of -1 turns that bound off. Otherwise the range is inclusive: with Min 0 and Max
        /// 10, a target x of 12 or -3 is ignored, while 0 and 10 are both copied.
        /// </summary>
        [Header("下限")]
        [SerializeField] float m_Min = default;
        [Header("上限")]
        [SerializeField] float m_Max = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // デリゲート
        delegate void Callback();
        /// <summary>
        /// Holds the handler chosen in Start. Any axis value other than X or Y falls through to the
        /// Z handler.
        /// </summary>
        Callback m_Callback;
        // 軸
        enum Axis
        {
            X,
            Y,
            Z
        }

        // 初期化
        void Start()
        {
            // 軸によって処理を適用させる
            if (m_Axis == Axis.X)
            {
                m_Callback = new Callback(HandlerX);
            }
            else if (m_Axis == Axis.Y)
            {
                m_Callback = new Callback(HandlerY);
            }
            else
            {
                m_Callback = new Callback(HandlerZ);
            }
        }

        // 更新
        void FixedUpdate()
        {
            m_Callback();
        }

        // Xのみ
        void HandlerX()
        {
            // 下限を超えていない場合は無効
            if (m_Min != -1 && m_Min > m_Target.position.x)
            {
                return;
            }

            // 上限を超えていない場合は無効
            if (m_Max != -1 && m_Max < m_Target.position.x)
            {
                return;
            }

            // Only x comes from the target. y and z are read back from this object, so it slides
            // along the world X axis only.
            transform.position = new Vector3(m_Target.position.x, transform.position.y, transform.position.z);
        }

        // Yのみ
        void HandlerY()
        {
            // 下限を超えていない場合は無効
            if (m_Min != -1 && m_Min > m_Target.position.y)
            {
                return;
            }

            // 上限を超えていない場合は無効
            if (m_Max != -1 && m_Max < m_Target.position.y)
            {
                return;
            }

            transform.position = new Vector3(transform.position.x, m_Target.position.y, transform.position.z);
        }

        // Zのみ
        void HandlerZ()
        {
            // 下限を超えていない場合は無効
            if (m_Min != -1 && m_Min > m_Target.position.z)
            {
                return;
            }

            // 上限を超えていない場合は無効
            if (m_Max != -1 && m_Max < m_Target.position.z)
            {
                return;
            }

            transform.position = new Vector3(transform.position.x, transform.position.y, m_Target.position.z);
        }
    }
}
