/*
 * Turns this object on or off to match the volume fog setting in GManager. This is applied once at
 * Start, and Apply can be called again after the setting changes.
 */
using UnityEngine;

namespace ZaldaLia
{
    // ボリュームフォグ全体のオン/オフ
    public class VolumeFogController : MonoBehaviour
    {
        public static VolumeFogController instance;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            Apply();
        }

        // ゲームオブジェクトに適用
        public void Apply()
        {
            // オフ
            if (!GManager.instance.m_SettingData.m_VolumeFog)
            {
                // Once this object is inactive, its own Start and Update no longer run, so turning
                // the fog back on needs Apply to be called from another script.
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
}
