/*
 * Starts a scene change when a collider tagged AreaMovement enters this trigger, passing the
 * serialized scene and position number to the SceneManager coroutine.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class LoadSceneByCollider : MonoBehaviour
    {
        [Header("遷移先のシーン名")]
        [SerializeField] SceneName m_SceneName;

        [Header("遷移先の座標番号")]
        [SerializeField] int m_PosNum;

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("AreaMovement"))
            {
                StartCoroutine(SceneManager.instance.LoadScene(m_SceneName, m_PosNum, true, false));
            }
        }
    }
}
