using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaLia.Start;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 5, 11, 12, 16 and 19 through the start's own scene builders: from the title into the game scene and back.</summary>
    public class StartGameTests : GameTest
    {
        [Fact]
        public void TrialPartAndDifficultyStartTheGameWithTheTrialItemsAndPauseReturnsToTitle()
        {
            // First launch: a language, the opening movie, the title.
            Scenes.Start();
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 300", "UI/DECISION_GAMEPAD gamepad");
            Assert.Equal("Title", Engine.ActiveSceneName);

            // New game (the trial entry), the first part, Normal; the loading waits for a button.
            Run("UI/DECISION_GAMEPAD gamepad", "UI/DECISION_GAMEPAD gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad",
                "wait 60", "UI/DECISION_GAMEPAD gamepad", "wait 150");
            Assert.Equal("LawFirm1_Trial", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            GameData data = GManager.instance.m_GameData;
            Assert.Equal(Difficulty.ノーマル, data.m_Difficulty);
            Assert.Equal(new[] { ItemName.ハンドガン, ItemName.ハンドガンの弾, ItemName.傘, ItemName.手榴弾, ItemName.グリーンポーション },
                data.m_ItemsInPossession.Take(5).Select(i => i.m_ItemName));
            // The HUD counts down the trial's hour.
            Assert.Contains(Screen(), t => t.StartsWith("59:"));

            // The status menu lists the carried items: the handgun's magazine, the ammo, the grenades, the potion.
            Run("Game/OpenStatusMenu");
            Assert.Equal(ModeManager.Mode.ステータス画面, ModeManager.m_CurMode);
            Assert.Equal(new[] { "6/6", "50", "3", "1", "HP:100/100" }, Screen().SkipWhile(t => t != "6/6").Take(5));
            Run("UI/CANCEL gamepad", "wait 20");
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);

            // Pause, "Return to Title", yes; the loading waits for a button.
            Run("Game/OpenPauseMenu");
            Assert.Equal(ModeManager.Mode.ポーズ画面, ModeManager.m_CurMode);
            Assert.Contains("Return to Title", Screen());
            Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad");
            Assert.Contains("Return to the title screen?", Screen());
            Run("UI/DECISION_GAMEPAD gamepad", "wait 60", "UI/DECISION_GAMEPAD gamepad", "wait 150");

            Assert.Equal("Title", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.タイトル画面, ModeManager.m_CurMode);
            Assert.Contains("New Game", Screen());
            Assert.Empty(Engine.Errors);
        }
    }
}
