using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// プレイ時間を計測するクラス
    /// Counts game time into the play time of the current game (GameData) and the total play time
    /// (CommonData). The trial limit (TrialTimeCounter) reads the game's count.
    /// </summary>
    public class PlayTimeManager : MonoBehaviour
    {
        public static PlayTimeManager instance;

        private void Awake()
        {
            // The first instance survives scene loads; later copies destroy themselves.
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
        /// Counts scaled time, so the screens that stop game time (menus, loading) add nothing. No
        /// game runs on the title screen or while starting up, so nothing is counted there.
        /// </summary>
        private void Update()
        {
            if (GManager.instance == null) return;

            if (ModeManager.m_CurMode == ModeManager.Mode.タイトル画面 || ModeManager.m_CurMode == ModeManager.Mode.ローディング) return;

            float deltaTime = Time.deltaTime;

            // プレイ時間
            GameData gameData = GManager.instance.m_GameData;
            Count(deltaTime, ref gameData.m_PlayTime_Sec, ref gameData.m_PlayTime_Min, ref gameData.m_PlayTime_Hour);

            // 総プレイ時間
            CommonData commonData = GManager.instance.m_CommonData;
            Count(deltaTime, ref commonData.m_TotalPlayTime_Sec, ref commonData.m_TotalPlayTime_Min, ref commonData.m_TotalPlayTime_Hour);
        }

        /// <summary>
        /// 時間を加算し、60秒で1分、60分で1時間に繰り上げる
        /// </summary>
        private static void Count(float deltaTime, ref float sec, ref int min, ref int hour)
        {
            sec += deltaTime;

            if (sec >= 60f)
            {
                sec -= 60f;
                min++;
            }

            if (min >= 60)
            {
                min -= 60;
                hour++;
            }
        }

        /// <summary>
        /// 総プレイ時間の文字列を取得
        /// </summary>
        public static string GetTotalPlayTimeStr()
        {
            CommonData data = GManager.instance.m_CommonData;
            return GetPlayTime(data.m_TotalPlayTime_Sec, data.m_TotalPlayTime_Min, data.m_TotalPlayTime_Hour);
        }

        /// <summary>
        /// プレイ時間の文字列を取得
        /// </summary>
        public static string GetPlayTimeStr()
        {
            GameData data = GManager.instance.m_GameData;
            return GetPlayTime(data.m_PlayTime_Sec, data.m_PlayTime_Min, data.m_PlayTime_Hour);
        }

        /// <summary>
        /// 時:分:秒の文字列を取得(秒の端数は切り捨て)
        /// </summary>
        public static string GetPlayTime(float sec, int min, int hour)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hour, min, (int)sec);
        }
    }
}
