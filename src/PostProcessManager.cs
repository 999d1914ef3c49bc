using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ポストプロセスを管理するクラス
    /// Each effect is an object under this one that is turned on or off; the brightness is a
    /// value of the screen's post-process material.
    /// </summary>
    public class PostProcessManager : MonoBehaviour
    {
        public static PostProcessManager instance;

        [Header("明るさ調整用マテリアル")]
        [SerializeField] private Material m_BrightnessMaterial;

        [Header("アンビエントオクルージョン")]
        [SerializeField] private GameObject m_AmbientOcclusion;

        [Header("ブルーム")]
        [SerializeField] private GameObject m_Bloom;

        [Header("毒演出")]
        [SerializeField] private GameObject m_Poison;

        [Header("出血演出")]
        [SerializeField] private GameObject m_Bleed;

        [Header("脆弱化演出")]
        [SerializeField] private GameObject m_Weaken;

        private void Awake()
        {
            // The first instance survives scene loads with its effects; later copies destroy
            // themselves.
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

        /// <summary>
        /// 設定を適用(シーン開始時、設定変更時)
        /// The status effects are set from the game data too, so a loaded or continued game shows
        /// its own state rather than the one left from the previous scene.
        /// </summary>
        public void Apply()
        {
            SettingData setting = GManager.instance.m_SettingData;

            m_BrightnessMaterial.SetFloat("_Brightness", setting.m_Brightness);
            m_AmbientOcclusion.SetActive(setting.m_AmbientOcclusion);
            m_Bloom.SetActive(setting.m_Bloom);

            GameData data = GManager.instance.m_GameData;

            Poison(data.m_Poison);
            Bleed(data.m_Bleed);
            Weaken(data.m_Weaken);
        }

        /// <summary>
        /// 毒演出の切替
        /// </summary>
        public void Poison(bool b)
        {
            m_Poison.SetActive(b);
        }

        /// <summary>
        /// 出血演出の切替
        /// </summary>
        public void Bleed(bool b)
        {
            m_Bleed.SetActive(b);
        }

        /// <summary>
        /// 脆弱化演出の切替
        /// </summary>
        public void Weaken(bool b)
        {
            m_Weaken.SetActive(b);
        }
    }
}
