/*
 * Starts a scene change with the serialized scene and position number whenever other code calls
 * LoadScene, rather than on contact.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class LoadSceneByInterference : MonoBehaviour
    {
        [Header("遷移先のシーン名")]
        [SerializeField] SceneName m_SceneName;

        [Header("遷移先の座標番号")]
        [SerializeField] int m_PosNum;

        public void LoadScene()
        {
            StartCoroutine(SceneManager.instance.LoadScene(m_SceneName, m_PosNum, true, false));
        }
    }
}
