/*
 * Waits, in a coroutine started from Start, until ModeManager's current mode is no longer ローディング,
 * then starts the assigned GameEventController's Execute coroutine once, so the event sequence
 * does not begin while loading is under way.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ゲームイベントを自動で発動するスクリプト
    /// </summary>
    public class GameEventAutoTrigger : MonoBehaviour
    {
        /// <summary>
        /// ゲームイベントコントローラー
        /// </summary>
        [Header("ゲームイベントコントローラー")]
        public GameEventController m_GameEventController;

        /// <summary>
        /// The first method called
        /// </summary>
        void Start()
        {
            StartCoroutine(Execute());
        }

        /// <summary>
        /// Execute
        /// </summary>
        IEnumerator Execute()
        {
            while (ModeManager.m_CurMode == ModeManager.Mode.ローディング)
            {
                // Yields a single frame per check, so the mode is polled once every frame.
                yield return null;
            }

            StartCoroutine(m_GameEventController.Execute());
        }
    }
}
