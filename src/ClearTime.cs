using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// One clear-time record: the play time of a clear, and whether it was a carried-over play
    /// (shown with ◆, as on the save slots). A record that was never set shows dashes.
    /// </summary>
    [Serializable]
    public class ClearTime
    {
        [Header("時")] public int m_Hour;
        [Header("分")] public int m_Min;
        [Header("秒")] public int m_Sec;
        [Header("引き継ぎプレイか?")] public bool m_ClearData;
        [Header("記録済みか?")] public bool m_Registered;

        public ClearTime() { }

        public ClearTime(int hour, int min, int sec, bool clearData)
        {
            m_Hour = hour;
            m_Min = min;
            m_Sec = sec;
            m_ClearData = clearData;
            m_Registered = true;
        }

        // Seconds in all, for comparing records.
        public int GetTotalSec()
        {
            return (m_Hour * 60 + m_Min) * 60 + m_Sec;
        }

        public string GetClearTimeStr()
        {
            if (!m_Registered) return "--:--:--";

            return (m_ClearData ? "◆ " : "") + string.Format("{0:00}:{1:00}:{2:00}", m_Hour, m_Min, m_Sec);
        }
    }
}
