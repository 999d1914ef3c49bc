/*
 * Shows the remaining trial time each frame from the saved play time, and ends the trial once play
 * time reaches one hour. In the last minute the countdown is wrapped in rich-text color tags, and
 * the warning sound is restarted whenever it is not playing. At time over the component disables
 * itself, which hides the timer and stops the sound. Its coroutine keeps running: it switches to
 * the event mode, fades in the key visual, shows a localized release line, then loads the title
 * scene.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class TrialTimeCounter : MonoBehaviour
    {
        [Header("体験版残り時間表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_TrialTimeText;

        [Header("キービジュアル表示用イメージ")]
        [SerializeField] private Image m_KeyVisualImage;

        [Header("リリース文表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_ReleaseText;

        [Header("タイムリミットSE")]
        [SerializeField] private AudioSource m_AudioSource;

        const string Prefix = "<color=#ff0000>";
        const string Suffix = "</color>";

        void Update()
        {
            TimeDisplay();
            TimeOver();
        }

        /// <summary>
        /// Runs when TimeOver disables the component, hiding the countdown and silencing the
        /// warning sound.
        /// </summary>
        void OnDisable()
        {
            m_TrialTimeText.enabled = false;
            m_AudioSource.Stop();
        }

        /// <summary>
        /// テキスト表示処理
        /// </summary>
        void TimeDisplay()
        {
            // Counts down within the hour: after 12 min 5 s played this gives 47 and 54, shown as
            // 47:54, and after 58 min 55 s it gives 1:04.
            int sec = 59 - (int)GManager.instance.m_GameData.m_PlayTime_Sec;
            int min = 59 - (int)GManager.instance.m_GameData.m_PlayTime_Min;

            // min reaches 0 once 59 minutes have been played, which switches to the colored format
            // and the warning sound.
            if (min > 0)
            {
                if (sec < 10)
                {
                    m_TrialTimeText.text = string.Format("{0}:0{1}", min, sec);
                }
                else
                {
                    m_TrialTimeText.text = string.Format("{0}:{1}", min, sec);
                }
            }
            else
            {
                if (sec < 10)
                {
                    m_TrialTimeText.text = string.Format("{0}{1}:0{2}{3}", Prefix, min, sec, Suffix);
                }
                else
                {
                    m_TrialTimeText.text = string.Format("{0}{1}:{2}{3}", Prefix, min, sec, Suffix);
                }

                if (!m_AudioSource.isPlaying)
                {
                    m_AudioSource.Play();
                }
            }
        }

        /// <summary>
        /// 時間切れ判定
        /// </summary>
        void TimeOver()
        {
            // Disabling right after starting the coroutine makes this fire only once, and Unity
            // keeps running the coroutine because only the component is disabled, not the
            // GameObject.
            if (GManager.instance.m_GameData.m_PlayTime_Hour >= 1)
            {
                StartCoroutine(TrialEndEvent());
                enabled = false;
            }
        }

        IEnumerator TrialEndEvent()
        {
            ModeManager.SetMode(ModeManager.Mode.イベント);
            yield return DisplayKeyVisual();
            // Waits use real time, so the sequence proceeds even if the time scale is zero.
            yield return new WaitForSecondsRealtime(1f);
            DisplayReleaseText();
            yield return new WaitForSecondsRealtime(5f);
            yield return SceneManager.instance.LoadScene(SceneName.タイトル画面, 0, true, true);
        }

        IEnumerator DisplayKeyVisual()
        {
            m_KeyVisualImage.enabled = true;
            float alpha = 0;

            while (alpha < 1)
            {
                // Unscaled time makes the fade last about one second regardless of the time scale.
                alpha += Time.unscaledDeltaTime;
                m_KeyVisualImage.color = new Color(1, 1, 1, alpha);
                yield return null;
            }

            // The loop can overshoot 1, so alpha is pinned to exactly opaque.
            m_KeyVisualImage.color = new Color(1, 1, 1, 1);
        }

        void DisplayReleaseText()
        {
            // A language without a case leaves the text unchanged before it is shown.
            switch (GManager.instance.m_SettingData.m_Language)
            {
                case Language.日本語:
                    m_ReleaseText.text = "2025/12/16\r\nリリース";
                    break;
                case Language.英語:
                    m_ReleaseText.text = "2025/12/16\r\nRelease";
                    break;
                case Language.簡体中国語:
                    m_ReleaseText.text = "2025/12/16\r\n发布";
                    break;
                case Language.繫体中国語:
                    m_ReleaseText.text = "2025/12/16\r\n發布";
                    break;
                case Language.韓国語:
                    m_ReleaseText.text = "2025/12/16\r\n출시";
                    break;
                case Language.ロシア語:
                    m_ReleaseText.text = "2025/12/16\r\nВыпускать";
                    break;
                case Language.ドイツ語:
                    m_ReleaseText.text = "2025/12/16\r\nFreigeben";
                    break;
                case Language.フランス語:
                    m_ReleaseText.text = "2025/12/16\r\nLibérer";
                    break;
                case Language.ポルトガル語:
                    m_ReleaseText.text = "2025/12/16\r\nLançamento";
                    break;
                case Language.スペイン語:
                    m_ReleaseText.text = "2025/12/16\r\nLiberar";
                    break;
                case Language.イタリア語:
                    m_ReleaseText.text = "2025/12/16\r\nPubblicazione";
                    break;
                case Language.トルコ語:
                    m_ReleaseText.text = "2025/12/16\r\nSerbest bırakmak";
                    break;
            }

            m_ReleaseText.enabled = true;
        }
    }
}
