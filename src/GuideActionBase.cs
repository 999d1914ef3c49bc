/*
 * Base action for a guide target: Execute shows the operation guide chosen in the inspector, and
 * subclasses override it to add more display.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ガイドアクションのベースクラス
    /// </summary>
    public class GuideActionBase : MonoBehaviour
    {
        /// <summary>
        /// 操作ガイド
        /// </summary>
        [Header("操作ガイド")]
        public OperationGuide m_Guide;

        #region 標準メソッド

        /// <summary>
        /// ガイドアクションを実行するメソッド
        /// </summary>
        public virtual void Execute()
        {
            OperationGuideManager.instance.Display(m_Guide);
        }

        #endregion
    }
}
