/*
 * Scope overlay reached through a static instance. Switch shows or hides it by enabling the Image
 * component that Awake caches from this same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class RifleScopeImage : MonoBehaviour
    {
        #region 変数定義

        public static RifleScopeImage instance;

        private Image m_Image;

        #endregion

        #region プロパティ定義

        #endregion

        #region Unity組込み関数

        private void Awake()
        {
            // The last instance to run Awake becomes the shared one.
            instance = this;

            m_Image = GetComponent<Image>();
        }

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 切り替え
        /// </summary>
        /// <param name="active"></param>
        public void Switch(bool active)
        {
            m_Image.enabled = active;
        }

        #endregion
    }
}
