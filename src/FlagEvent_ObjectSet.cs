/*
 * Shows or hides one GameObject: the first Type activates it and the second deactivates it. Start
 * does this when CheckFlag passes. Execute does it when both base flags are なし, and again when
 * CheckFlag passes. Both paths set the same state, so applying it twice changes nothing.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグがtrueの場合、対象オブジェクトの表示/非表示を切り替える
    /// </summary>
    public class FlagEvent_ObjectSet : FlagEventBase
    {
        #region Head - 対象

        [Header("対象")]
        [SerializeField] private GameObject m_Obj;

        #endregion

        #region Head - タイプ

        /// <summary>
        /// フラグ反転時に行う処理のタイプ
        /// </summary>
        private enum Type
        {
            // 表示
            フラグを満たすとオブジェクトを表示する,

            // 非表示
            フラグを満たすとオブジェクトを非表示にする,
        }

        [Header("タイプ")]
        [SerializeField] private Type m_Type;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                if (m_Type == Type.フラグを満たすとオブジェクトを表示する)
                {
                    m_Obj.SetActive(true);
                }
                else
                {
                    m_Obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            // With no flag and no reject flag configured, the object is switched whatever
            // CheckFlag returns.
            if (m_Flag == Flag.なし && m_RejectFlag == Flag.なし)
            {
                if (m_Type == Type.フラグを満たすとオブジェクトを表示する)
                {
                    m_Obj.SetActive(true);
                }
                else
                {
                    m_Obj.SetActive(false);
                }
            }

            if (CheckFlag())
            {
                if (m_Type == Type.フラグを満たすとオブジェクトを表示する)
                {
                    m_Obj.SetActive(true);
                }
                else
                {
                    m_Obj.SetActive(false);
                }
            }
        }
    }
}
