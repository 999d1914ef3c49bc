/*
 * Shows or hides this object's Image according to the m_WhiteDot setting in GManager's settings
 * data. Start defers the first Apply through a coroutine until GManager.instance exists. Apply can
 * be called again whenever the setting changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class WhiteDotManager : MonoBehaviour
    {
        public static WhiteDotManager instance;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // 1フレーム遅らせる
            StartCoroutine(ApplySetting());
        }

        // 1フレーム遅らせる
        private IEnumerator ApplySetting()
        {
            // Startで遅くなるスクリプトがあるため、最初に呼んでおく
            while (GManager.instance == null)
            {
                // Waits one frame per pass. If GManager.instance never appears, the setting is
                // never applied.
                yield return null;
            }

            Apply();
        }

        public void Apply()
        {
            // Fetched on every call, so this object must carry the Image component.
            var image = GetComponent<Image>();

            // 白い点を表示する設定のとき
            if (GManager.instance.m_SettingData.m_WhiteDot)
            {
                // オンにする
                image.enabled = true;
            }
            // 白い点を表示しない設定のとき
            else
            {
                // オフにする
                image.enabled = false;
            }
        }
    }
}
