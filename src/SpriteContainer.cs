using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 各メニューで使用するスプライトを保持するクラス
    /// </summary>
    public class SpriteContainer : MonoBehaviour
    {
        public static SpriteContainer instance;

        /// <summary>
        /// Indexed by the ItemName value, so the order must follow the enum.
        /// </summary>
        [Header("アイテムアイコン配列(ItemName順)")]
        public Sprite[] m_ItemIcons;

        /// <summary>
        /// Indexed by the shortcut key number (GameData.m_ShortcutKey).
        /// </summary>
        [Header("ショートカットアイコン配列(キー番号順)")]
        public Sprite[] m_ShortcutIcons;

        [Header("使用不可スロット")]
        public Sprite m_Disable;

        [Header("空きスロット")]
        public Sprite m_Empty;

        private void Awake()
        {
            // The first instance survives scene loads; later copies destroy themselves.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
