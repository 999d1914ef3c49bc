using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// 実績解除を表示するクラス
    /// Shows the name of each unlocked achievement for a while, one after another when several
    /// come at once, and hands each one to Steam.
    /// </summary>
    public class AchievementDisplayController : MonoBehaviour
    {
        public static AchievementDisplayController instance;

        [Header("実績解除表示用イメージ")]
        [SerializeField] private Image m_Image;

        [Header("実績名表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_Text;

        /// <summary>
        /// One line per achievement in the order of the Achievement enum.
        /// </summary>
        [Header("テキストアセット配列(実績名)※言語順")]
        [SerializeField] private TextAsset[] m_TextAssets;

        [Header("表示時間(秒)")]
        [SerializeField] private float m_DisplayTime = 3f;

        // 表示待ちの実績
        private Queue<Achievement> m_Queue = new Queue<Achievement>();

        // 表示中か?
        private bool m_Displaying;

        private void Awake()
        {
            // The first instance survives scene loads, so a popup is not cut off by a scene
            // change; later copies destroy themselves.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);

                m_Image.enabled = false;
                m_Text.enabled = false;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// 実績解除を表示する
        /// </summary>
        public void Display(Achievement achievement)
        {
            SteamController.SetAchievement(achievement);

            m_Queue.Enqueue(achievement);

            if (!m_Displaying)
            {
                StartCoroutine(DisplayCoroutine());
            }
        }

        /// <summary>
        /// Realtime waits, so a popup raised in a menu (game time stopped) still goes away.
        /// </summary>
        private IEnumerator DisplayCoroutine()
        {
            m_Displaying = true;

            while (m_Queue.Count > 0)
            {
                m_Text.text = GetName(m_Queue.Dequeue());
                m_Image.enabled = true;
                m_Text.enabled = true;

                yield return new WaitForSecondsRealtime(m_DisplayTime);

                m_Image.enabled = false;
                m_Text.enabled = false;

                // One hidden frame between two popups, so each reads as its own.
                yield return null;
            }

            m_Displaying = false;
        }

        /// <summary>
        /// 実績名を取得(現在の言語)
        /// </summary>
        private string GetName(Achievement achievement)
        {
            TextAsset textAsset = m_TextAssets[(int)GManager.instance.m_SettingData.m_Language];

            return TextManager.GetStrArray(textAsset, "\r\n")[(int)achievement];
        }
    }
}
