/*
 * Shows or hides one background object for other code, reached through the static instance that
 * Awake assigns; Open and Close only switch that object's active state.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 背景表示を管理するクラス
    /// </summary>
    public class BackgroundController : MonoBehaviour
    {
        #region 変数

        /// <summary>
        /// 自身のインスタンスを格納
        /// </summary>
        public static BackgroundController instance;

        /// <summary>
        /// 背景オブジェクト
        /// </summary>
        [Header("背景")]
        [SerializeField] private GameObject m_Background;

        #endregion

        #region 標準メソッド

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Awake()
        {
            // Each Awake overwrites the static field, so with several copies in a scene, callers
            // reach the one that woke last.
            instance = this;
        }

        #endregion

        #region 自作メソッド

        /// <summary>
        /// 開くメソッド
        /// </summary>
        public void Open()
        {
            m_Background.SetActive(true);
        }

        /// <summary>
        /// 閉じるメソッド
        /// </summary>
        public void Close()
        {
            m_Background.SetActive(false);
        }

        #endregion
    }
}
