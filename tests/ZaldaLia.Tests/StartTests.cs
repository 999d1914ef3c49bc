using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaLia.Start;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 3, 5 and 6 through the start's own scene builders: first launch to the title, and its slot list.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstLaunchChoosesLanguageThenTitleOffersEntriesAndLoadListsSlots()
        {
            Scenes.Start();
            Program.Run("wait 5");
            Assert.Contains("Select Language", Screen());

            // The first press sets the input mode; the decision picks the first language.
            Program.Run("UI/DOWN gamepad");
            Program.Run("UI/DECISION_GAMEPAD gamepad");
            Assert.True(GManager.instance.m_SettingData.m_Initialized);
            Assert.DoesNotContain("Select Language", Screen());

            // The placeholder movie ends; the loading waits for a button.
            Program.Run("wait 300");
            Assert.Equal("Opening", Engine.ActiveSceneName);
            Program.Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Equal("Title", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.タイトル画面, ModeManager.m_CurMode);
            string[] title = Screen();
            foreach (string entry in new[] { "New Game", "Load Game", "Records", "Clear Time Records", "Settings", "How to Play", "Streaming Guideline", "Introduction", "Credits", "Quit" })
                Assert.Contains(entry, title);

            Program.Run("UI/DOWN gamepad");
            Program.Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Equal(10, Screen().Count(t => t == "NoData"));
            Assert.DoesNotContain("New Game", Screen());
            Assert.Empty(Engine.Errors);
        }
    }
}
