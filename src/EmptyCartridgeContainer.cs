/*
 * Fixed pool of casings reached through a static instance. Each shot asks the pool to reuse the
 * first inactive casing in array order. When every casing is still active the request is dropped
 * until one times out after its five seconds.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EmptyCartridgeContainer : MonoBehaviour
    {
        #region 変数定義

        public static EmptyCartridgeContainer instance;

        [Header("空薬莢オブジェクト配列")]
        [SerializeField]
        private EmptyCartridge[] m_EmptyCartridgeArray;

        #endregion

        #region プロパティ

        #endregion

        #region Unity組込み関数

        private void Awake()
        {
            // The last container to run Awake becomes the shared instance.
            instance = this;
        }

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 空薬莢排出
        /// </summary>
        /// <param name="pos"></param>
        public void Discharge(Transform pos)
        {
            // 非アクティブなパーティクルを取得(0~でオブジェクトをチェックしていき条件を満たしたところで処理を抜けてるから最後は大丈夫)
            for (int i = 0; i < m_EmptyCartridgeArray.Length; i++)
            {
                // 非アクティブなら
                if (!m_EmptyCartridgeArray[i].gameObject.activeSelf)
                {
                    // 初期化処理
                    m_EmptyCartridgeArray[i].Discharge(pos);
                    // Stopping at the first inactive casing activates exactly one casing per call.
                    break;
                }
            }
        }

        #endregion
    }
}
