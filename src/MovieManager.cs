/*
 * Drives one VideoPlayer for cutscenes: it sets the clip, shows the screen and subtitle text, and
 * plays, pauses, resumes or stops the video. It also reports whether the video is still preparing
 * or still playing. Subtitles are loaded from a text asset into a list of (second, text) entries.
 * The caller then calls DisplaySubtitle repeatedly, keeping its own index, and each entry appears
 * once the video clock reaches its time. A coroutine clears each subtitle after a length-based
 * delay, unless a newer subtitle has already replaced it. The volume comes from GManager's
 * settings at Start and can be changed with SetVolume.
 */
using ZaldaLia;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

namespace ZaldaLia
{
    public class MovieManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so other scripts can reach the manager. If a second manager runs Awake, it
        /// overwrites this reference.
        /// </summary>
        public static MovieManager instance;

        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("ビデオプレイヤー")]
        [SerializeField] VideoPlayer m_VideoPlayer = default;

        [Header("表示画面")]
        [SerializeField] GameObject m_RawImageObj = default;

        [Header("字幕表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_Text = default;

        [Header("ポーズ中")]
        [SerializeField] GameObject m_PauseText = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        void Awake()
        {
            // インスタンス登録
            instance = this;
        }

        /// <summary>
        /// Reads GManager.instance, so GManager must have finished its own setup before this Start
        /// runs.
        /// </summary>
        void Start()
        {
            // テキスト非表示
            m_Text.text = null;
            // ビデオのボリューム設定
            SetVolume(GManager.instance.m_SettingData.m_MovieVolume);
        }

        // 再生する動画を設定
        public void SetClip(VideoClip clip) => m_VideoPlayer.clip = clip;

        // 再生開始
        public void Play()
        {
            // 表示
            m_RawImageObj.SetActive(true);
            m_Text.gameObject.SetActive(true);

            // Restart also calls Play on the player, so Play resumes a paused video from where it
            // stopped rather than restarting it.
            m_VideoPlayer.Play();
        }

        // 準備中かチェック
        public bool CheckPrepared()
        {
            // VideoPlayer.frame is -1 until the first frame is available, so this reports false
            // while the clip is still preparing.
            if (m_VideoPlayer.frame == -1)
            {
                return false;
            }
            return true;
        }

        // 再生中かチェック
        public bool CheckPlaying()
        {
            // フレームがない場合
            if (m_VideoPlayer.frame == -1)
            {
                return false;
            }
            // 最終フレームに達していない場合
            if ((ulong)m_VideoPlayer.frame < m_VideoPlayer.clip.frameCount - 1)
            {
                return true;
            }
            return false;
        }

        // 抜ける
        public void Exit()
        {
            // 非表示
            m_RawImageObj.SetActive(false);
            m_Text.gameObject.SetActive(false);
        }

        // 停止
        public void Stop()
        {
            // 非表示
            m_VideoPlayer.Stop();
            // Stops playback first, then hides the screen and subtitle text through Exit.
            Exit();
        }

        // 一時停止
        public void Pause()
        {
            m_VideoPlayer.Pause();
            // The pause label stays visible until Restart hides it again.
            m_PauseText.SetActive(true);
        }

        // 再開
        public void Restart()
        {
            // 一時停止を解除
            m_VideoPlayer.Play();
            m_PauseText.SetActive(false);
        }

        // 字幕表示
        public void DisplaySubtitle(List<SubtitleData> list, ref int index)
        {
            // 列がなければ
            if (list == null || list.Count == 0)
            {
                // Call this repeatedly during playback. The index is the caller's cursor into the
                // list and moves forward by at most one entry per call, once clockTime reaches
                // that entry's m_Time. A null or empty list, or an index past the end, returns
                // without any change.
                return;
            }
            // インデックスが列の要素数と同じなら
            if (index > list.Count - 1)
            {
                return;
            }
            // 再生時間がタイミング時間を迎えていれば
            if (m_VideoPlayer.clockTime >= list[index].m_Time)
            {
                // 文字列代入
                m_Text.text = list[index].m_Str;
                // コルーチン起動
                StartCoroutine(Wait(m_Text.text));
                // インデックスを次へ
                ++index;
            }
        }

        // 待機
        IEnumerator Wait(string str)
        {
            // 表示時間
            int waitTime = GetWaitTime(str);

            // カウント
            float t = 0;

            // The wait counts unscaled time, so a zero Time.timeScale does not stall it. If a
            // later subtitle has replaced the text, the loop ends without clearing it, so the
            // newer line is never erased early.
            while (true)
            {
                // カウント
                t += Time.unscaledDeltaTime;

                // 時間が来たら
                if (t >= waitTime)
                {
                    // ループを抜ける
                    break;
                }
                // テキストが表示されているものと異なれば
                if (m_Text.text != str)
                {
                    // コルーチン終了
                    yield break;
                }

                // 待機
                yield return null;

            }
            // 文字削除
            m_Text.text = null;
            // 待機
            yield return null;
        }

        // 表示時間取得
        int GetWaitTime(string str)
        {
            // The display time is whole seconds from integer division. A 10-character Japanese
            // line gives 10/4 = 2 seconds, and a 30-character English line gives 30/12 = 2
            // seconds.
            int waitTime;

            // 日本語だったら
            if (GManager.instance.m_SettingData.m_Language == Language.日本語)
            {
                // 4文字1秒
                waitTime = str.Length / 4;
            }
            // 英語だったら
            else
            {
                // 12文字1秒
                waitTime = str.Length / 12;
            }

            // １秒に満たない場合
            if (waitTime < 1)
            {
                // 1秒
                waitTime = 1;
            }

            // Short lines are raised to at least 1 second; for example, a 3-character Japanese
            // line gives 3/4 = 0, which becomes 1.
            return waitTime;
        }

        // SubtitleData型の列を作成
        public static List<SubtitleData> CreateSubtitleDataList(TextAsset textAsset)
        {
            // Each CRLF-separated line is expected as "seconds/text", so "12/Hello" becomes time
            // 12 with the text "Hello". Lines whose first field is not an integer are skipped.
            List<SubtitleData> list = new List<SubtitleData>();

            // 行分解
            string[] lines = textAsset.text.Split("\r\n", System.StringSplitOptions.RemoveEmptyEntries);

            // 行分加工
            foreach (var line in lines)
            {
                // Empty pieces are dropped and only the first piece after the time is kept, so
                // "12/a/b" keeps just "a".
                string[] splitWord = line.Split("/", System.StringSplitOptions.RemoveEmptyEntries);

                // 0番目の文字列が変換できるなら
                if (int.TryParse(splitWord[0], out int i))
                {
                    // 列に加える
                    list.Add(new SubtitleData(i, splitWord[1]));
                }
            }

            return list;
        }

        // ビデオプレイヤーのボリューム設定
        public void SetVolume(float value) => m_VideoPlayer.SetDirectAudioVolume(0, value);

        // クラス
        [System.Serializable]
        public class SubtitleData
        {
            /// <summary>
            /// This time is in whole seconds and is compared against VideoPlayer.clockTime in
            /// DisplaySubtitle.
            /// </summary>
            [Header("再生時間(タイミング)")]
            public int m_Time;
            [Header("文字列(字幕)")]
            public string m_Str;

            public SubtitleData(int time, string str)
            {
                m_Time = time;
                m_Str = str;
            }
        }
    }
}
