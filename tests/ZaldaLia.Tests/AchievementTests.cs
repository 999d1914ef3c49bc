/*
 * Checks that achievements are granted, that each one shows its name in the popup once, and that
 * the unlock survives a reset of the engine. BuildScene starts the boot managers with an optional
 * area achievement. Shown samples the popup text frame by frame. SavedCommonData rebuilds a
 * GManager, so the flag checks that follow read what was saved rather than what is held in memory.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 34: achievements unlock, each shows its popup once, and the unlock is kept in the common data.</summary>
    public class AchievementTests : GameTest
    {
        /// <summary>The boot managers (the achievement popup among them), and a play area's achievement manager granting sceneAchievement.</summary>
        void BuildScene(Achievement sceneAchievement = Achievement.なし)
        {
            // The tuple passes a value for the serialized field m_Achievement, so the area's
            // manager grants the achievement chosen by the test; the default なし is passed when
            // only the boot managers are needed.
            Engine.Build(() =>
            {
                Managers();
                Add<AchievementManager>("AchievementManager", ("m_Achievement", sceneAchievement));
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);
        }

        TextMeshProUGUI PopupText => (TextMeshProUGUI)SerializedFields.Get(AchievementDisplayController.instance, "m_Text");

        /// <summary>
        /// A name is the line of Achievement.txt at the enum's value, split on CRLF, so an
        /// achievement whose value is 3 shows the fourth line.
        /// </summary>
        static string Name(Achievement a) => Text("Achievement.txt").text.Split("\r\n")[(int)a];

        /// <summary>The names the popup shows in the next seconds, in order.</summary>
        string[] Shown(float seconds)
        {
            var names = new System.Collections.Generic.List<string>();
            // One step is counted as a fiftieth of a second, so Shown(4f) runs 200 steps and
            // Shown(17f) runs 850.
            for (int i = 0; i < seconds * 50; i++)
            {
                // A name is added only while the popup is enabled and when it differs from the
                // last name recorded, so a popup held over many frames is listed once.
                if (PopupText.enabled && (names.Count == 0 || names[^1] != PopupText.text)) names.Add(PopupText.text);
                Engine.Step(1);
            }
            return names.ToArray();
        }

        static CommonData SavedCommonData()
        {
            Engine.Reset();
            GManager gm = null;
            Engine.Build(() => gm = Add<GManager>("GManager"));
            return gm.m_CommonData;
        }

        [Fact]
        public void AnAreaAchievementShowsItsNameOnceAndIsKeptInTheCommonData()
        {
            BuildScene(Achievement.異界に迷い込んだ);
            Assert.Equal(new[] { Name(Achievement.異界に迷い込んだ) }, Shown(4f));
            Assert.False(PopupText.enabled);

            // Entering the area again shows nothing.
            Engine.Reset();
            BuildScene(Achievement.異界に迷い込んだ);
            Assert.Empty(Shown(1f));

            SavedCommonData();
            Assert.True(BitCalculator.FlagCheck(Achievement.異界に迷い込んだ));
            Assert.False(BitCalculator.FlagCheck(Achievement.収監));
        }

        [Fact]
        public void FiveThenTenHoursOfPlayUnlockTheirAchievements()
        {
            BuildScene();
            GManager.instance.m_CommonData.m_TotalPlayTime_Hour = 5;
            Assert.Equal(new[] { Name(Achievement.総プレイ時間5時間) }, Shown(4f));
            GManager.instance.m_CommonData.m_TotalPlayTime_Hour = 10;
            Assert.Equal(new[] { Name(Achievement.総プレイ時間10時間) }, Shown(4f));
            SavedCommonData();
            Assert.True(BitCalculator.FlagCheck(Achievement.総プレイ時間5時間) && BitCalculator.FlagCheck(Achievement.総プレイ時間10時間));
        }

        [Fact]
        public void ReachedAmountsUnlockTheirAchievementsOneAfterAnotherAndOnlyOnce()
        {
            BuildScene();
            GameData data = GManager.instance.m_GameData;
            data.m_Money = 150000;
            data.m_CurMaxHp = 1000f;
            data.m_AvailableItemSlotNum = 15;
            AchievementManager.ReleaseMoneyAchievement();
            AchievementManager.ReleaseHpAchievement();
            AchievementManager.ReleaseItemSlotAchievement();
            AchievementManager.ReleaseReinforcementAchievement(ItemName.マグナム);
            AchievementManager.ReleaseBossAchievement(Achievement.正義の終わり);
            // Reached again: no second popup.
            AchievementManager.ReleaseMoneyAchievement();
            AchievementManager.ReleaseReinforcementAchievement(ItemName.マグナム);

            // All five popups queue and appear one after another in call order, and the repeated
            // money and Magnum calls add nothing, so exactly these five names appear within the
            // 850 steps.
            Assert.Equal(new[] { Achievement.カルマ10万, Achievement.最大HP強化完了, Achievement.アイテムスロット最大拡張, Achievement.マグナム最大強化, Achievement.正義の終わり }.Select(Name),
                Shown(17f));

            SavedCommonData();
            Assert.True(BitCalculator.FlagCheck(Achievement.正義の終わり));
            Assert.True(BitCalculator.FlagCheck(Achievement.マグナム最大強化));
            Assert.False(BitCalculator.FlagCheck(Achievement.カルマ100万));
        }
    }
}
