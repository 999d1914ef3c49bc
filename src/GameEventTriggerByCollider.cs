/*
 * Starts the controller's Execute once, the first time a Player-tagged collider enters this
 * trigger. m_OnEvent is never cleared, so later entries are ignored, and the coroutine runs on
 * this component.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// イベントトリガーが当たり判定の場合
    /// </summary>
    public class GameEventTriggerByCollider : MonoBehaviour
    {
        [Header("ゲームイベントコントローラー")]
        [SerializeField]private GameEventController m_GameEventController;
        private bool m_OnEvent;//イベントが実行されているか
        private void OnTriggerEnter(Collider other)//<-当たり判定
        {
            if (m_OnEvent)
            {
                return;
            }
            if (other.CompareTag("Player"))
            {
                StartCoroutine(m_GameEventController.Execute());
                m_OnEvent = true;
            }
        }
    }
}
