/*
 * Serializable holder for user settings, written and read by DataManager as the settings file.
 * Field initializers supply the defaults for a new instance.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class SettingData
    {
        /// <summary>
        /// Starts false in a new instance, and nothing in this class changes it.
        /// </summary>
        [Header("初期化済みか?")]            public bool          m_Initialized      = false;    // 初期化済み? true = 初期化済み , false = 未初期化
        [Header("言語")]                     public Language      m_Language;                     // 言語

        /// <summary>
        /// Width and height are stored as floats in a Vector2, defaulting to 1920 by 1080.
        /// </summary>
        [Header("解像度(幅,高さ)")]          public Vector2       m_Resolution = new Vector2(1920f, 1080f);
        /// <summary>
        /// Uses Unity's FullScreenMode enum and defaults to FullScreenWindow.
        /// </summary>
        [Header("フルスクリーンモード")]     public FullScreenMode m_FullScreenMode = FullScreenMode.FullScreenWindow; // フルスクリーンモード
        [Header("垂直同期")]                 public bool          m_Vsync            = true;     // 垂直同期
        [Header("明るさ")]                   public float         m_Brightness       = 1f;       // 明るさ

        [Header("BGM音量")]                  public float         m_BgmVolume        = 1f;       // BGM音量
        [Header("SE音量")]                   public float         m_SeVolume         = 1f;       // SE音量
        [Header("ムービー音量")]             public float         m_MovieVolume      = 1f;       // ムービー音量

        /// <summary>
        /// Mouse sensitivity defaults to 0.2, while gamepad sensitivity defaults to 1.
        /// </summary>
        [Header("マウス感度")]               public float         m_MouseSensitivity = 0.2f;     // マウス感度
        [Header("ゲームパッド右スティック感度")]    public float         m_GamepadSensitivity = 1f; // ゲームパッド右スティック感度

        [Header("アンビエントオクルージョン")] public bool         m_AmbientOcclusion = true;     // アンビエントオクルージョン
        [Header("ブルーム")]                 public bool          m_Bloom            = true;     // ブルーム
        [Header("ボリュームフォグ")]         public bool          m_VolumeFog        = true;     // ボリュームフォグ

        [Header("白い点")]                   public bool          m_WhiteDot         = true;     // 白い点

        [Header("ガイド表示")]               public bool          m_Guide            = true;     // ガイド表示
    }
}
