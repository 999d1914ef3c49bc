using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// プレイヤーのゲームオーバー演出を行うクラス
    /// Started when HP reaches 0: the player collapses, and after a pause the game continues from
    /// the checkpoint.
    /// </summary>
    public class PlayerGameOver : MonoBehaviour
    {
        public static PlayerGameOver instance;

        [Header("プレイヤーのカメラ")]
        [SerializeField] private Transform m_Camera;

        [Header("倒れた時のカメラの高さ(ローカル)")]
        [SerializeField] private float m_FallenHeight = 0.2f;

        [Header("倒れた時のカメラの傾き(度)")]
        [SerializeField] private float m_FallenAngle = 80f;

        [Header("倒れるまでの時間(秒)")]
        [SerializeField] private float m_FallTime = 1f;

        [Header("倒れてからコンティニューまでの待機時間(秒)")]
        [SerializeField] private float m_WaitTime = 2f;

        // ゲームオーバー演出中か?
        private bool m_OnGameOver;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// ゲームオーバー演出
        /// Further hits after death start this again; only the first run goes on.
        /// </summary>
        public IEnumerator GameOver()
        {
            if (m_OnGameOver) yield break;
            m_OnGameOver = true;

            // The player stops acting, and enemies no longer hurt or call out.
            ModeManager.SetMode(ModeManager.Mode.イベント);

            // 倒れる(カメラが床へ落ちて傾く)
            Vector3 originPos = m_Camera.localPosition;
            Quaternion originRot = m_Camera.localRotation;
            Vector3 targetPos = new Vector3(originPos.x, m_FallenHeight, originPos.z);
            Quaternion targetRot = originRot * Quaternion.Euler(0f, 0f, m_FallenAngle);

            float t = 0f;
            while (t < 1f)
            {
                t += Time.unscaledDeltaTime / m_FallTime;
                m_Camera.SetLocalPositionAndRotation(Vector3.Lerp(originPos, targetPos, t), Quaternion.Lerp(originRot, targetRot, t));
                yield return null;
            }

            yield return new WaitForSecondsRealtime(m_WaitTime);

            // チェックポイントからコンティニュー
            ContinueEvent.Load();
        }
    }
}
