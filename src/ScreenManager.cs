using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 画面設定(解像度、フルスクリーンモード、垂直同期)を適用するクラス
    /// Applies the saved settings at start; the settings screen calls Apply again after a change.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        public static ScreenManager instance;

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

        private void Start()
        {
            StartCoroutine(ApplySetting());
        }

        /// <summary>
        /// Waits until GManager exists, since the settings live there.
        /// </summary>
        private IEnumerator ApplySetting()
        {
            while (GManager.instance == null)
            {
                yield return null;
            }

            Apply();
        }

        /// <summary>
        /// 設定を適用
        /// </summary>
        public void Apply()
        {
            SettingData data = GManager.instance.m_SettingData;

            // 解像度(x = 幅, y = 高さ)とフルスクリーンモード
            Screen.SetResolution((int)data.m_Resolution.x, (int)data.m_Resolution.y, data.m_FullScreenMode);

            // 垂直同期(オンなら毎フレーム同期)
            QualitySettings.vSyncCount = data.m_Vsync ? 1 : 0;
        }
    }
}
