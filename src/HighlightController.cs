/*
 * Serializable helper for one highlight image: Move puts it at a world position and shows it, and
 * Erase hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// ハイライト表示を管理する便利クラス
    /// </summary>
    [Serializable]
    public class HighlightController
    {
        /// <summary>
        /// ハイライト表示用イメージ
        /// </summary>
        [Header("ハイライト表示用イメージ")]
        [SerializeField] Image m_Image;

        #region 自作メソッド

        /// <summary>
        /// ハイライトを移動させるメソッド
        /// </summary>
        public void Move(Vector3 targetPos)
        {
            //位置移動
            if (m_Image.transform.position != targetPos)
            {
                // Unity's Vector3 inequality is approximate, so moves of less than about 1e-5
                // leave the position untouched.
                m_Image.transform.position = targetPos;
            }

            //表示
            if (!m_Image.enabled)
            {
                m_Image.enabled = true;
            }
        }

        /// <summary>
        /// ハイライトを消去するメソッド
        /// </summary>
        public void Erase()
        {
            m_Image.enabled = false;
        }

        #endregion
    }
}
