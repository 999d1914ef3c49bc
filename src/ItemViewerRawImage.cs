/*
 * Switches a UI RawImage between showing the item viewer's render texture tinted white and showing
 * no texture in black. ItemViewer calls Init when the menu opens and Exit when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class ItemViewerRawImage : MonoBehaviour
    {
        public static ItemViewerRawImage instance = null;

        [Header("アイテムモデル表示用イメージ")]
        [SerializeField] RawImage m_RawImage;

        [Header("レンダーテクスチャ")]
        [SerializeField] RenderTexture m_RenderTexture;

        public void Awake()
        {
            instance = this;
        }

        public void Init()
        {
            m_RawImage.texture = m_RenderTexture;
            m_RawImage.color = Color.white;
        }

        public void Exit()
        {
            m_RawImage.texture = null;
            m_RawImage.color = Color.black;
        }
    }
}
