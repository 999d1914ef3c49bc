using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Job 12: the trial's remaining time and its end at one hour of play, from the start.</summary>
    public class TrialTests : GameTest
    {
        static TextMeshProUGUI Hud(string name) => Object.FindObjectsOfType<TextMeshProUGUI>(true).First(t => t.name == name);

        [Fact]
        public void RemainingTimeTurnsRedInTheLastMinuteAndTheHourEndsTheTrialAtTheTitle()
        {
            StartTrialGame();
            // Play time as a saved game holds it, five seconds before the hour.
            GameData data = GManager.instance.m_GameData;
            data.m_PlayTime_Min = 58;
            data.m_PlayTime_Sec = 30f;
            Run("wait 1");
            Assert.Contains("1:29", Screen());

            data.m_PlayTime_Min = 59;
            data.m_PlayTime_Sec = 55f;
            CommonData common = GManager.instance.m_CommonData;
            (common.m_TotalPlayTime_Hour, common.m_TotalPlayTime_Min, common.m_TotalPlayTime_Sec) = (4, 59, 55f);
            Run("wait 1");
            Assert.Contains("<color=#ff0000>0:04</color>", Screen());

            // Five seconds of play later the hour is up: the key visual, the release line, then the title.
            Run("wait 380");
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);
            Assert.StartsWith("05:00:0", PlayTimeManager.GetTotalPlayTimeStr());
            Assert.False(Hud("TrialTime").enabled);
            Assert.Contains(Screen(), t => t.StartsWith("2025/12/16\r\n"));
            Run("wait 300");
            Assert.Equal("Title", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.タイトル画面, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }
    }
}
