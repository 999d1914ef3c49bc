/*
 * Keeps the global shader keywords LIGHTON and LIGHTOFF in step with the scene's directional
 * light, so shaders can branch on whether it is lit. Start sets them from the light's initial
 * state, and DirectionalLightSwitch changes the light and the keywords together.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ライトを切り替えるクラス
    /// </summary>
    public class LightingManager : MonoBehaviour
    {
        public static LightingManager instance;

        [Header("ディレクショナルライト")]
        [SerializeField] private Light m_DirectionalLight = default;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // ライトが存在しない場合、ライトをオフとする。
            if (m_DirectionalLight == null)
            {
                Shader.EnableKeyword("LIGHTOFF");
                Shader.DisableKeyword("LIGHTON");
            }
            else
            {
                // ディレクショナルライトのオンオフで切り替える
                if (m_DirectionalLight.gameObject.activeSelf == true && m_DirectionalLight.enabled == true)
                {
                    // The light counts as on only when its GameObject is active and its Light
                    // component is enabled; if either is off, LIGHTOFF is selected.
                    Shader.EnableKeyword("LIGHTON");
                    Shader.DisableKeyword("LIGHTOFF");
                }
                else
                {
                    Shader.EnableKeyword("LIGHTOFF");
                    Shader.DisableKeyword("LIGHTON");
                }
            }
        }

        /// <summary>
        /// ディレクショナルライトのスイッチ
        /// </summary>
        public void DirectionalLightSwitch(bool b)
        {
            // Without a light this returns before touching the keywords, so they keep what Start
            // set.
            if (m_DirectionalLight == null) return;

            // Both the object and the component are set to b, writing only when the value differs.
            if (m_DirectionalLight.gameObject.activeSelf != b)
            {
                m_DirectionalLight.gameObject.SetActive(b);
            }

            if (m_DirectionalLight.enabled != b)
            {
                m_DirectionalLight.enabled = b;
            }
            
            if (b == false)
            {
                Shader.EnableKeyword("LIGHTOFF");
                Shader.DisableKeyword("LIGHTON");
            }
            else
            {
                Shader.EnableKeyword("LIGHTON");
                Shader.DisableKeyword("LIGHTOFF");
            }
        }
    }
}
