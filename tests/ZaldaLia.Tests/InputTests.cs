using System.Linq;
using Xunit;
using ZaldaLia.Start;

namespace ZaldaLia.Tests
{
    /// <summary>Input: the mode follows the device of the latest input, and the gamepad cursor answers only in its mode.</summary>
    public class InputTests : GameTest
    {
        static string Highlighted() => ScreenText.Show().Split('\n').Single(l => l.StartsWith(" * ")).Substring(3).Trim();

        [Fact]
        public void GamepadMovesThroughTheLanguageGridAndPicksUntilTheMouseTakesOver()
        {
            Scenes.Start();
            Assert.False(InputManager.instance.InitialInput());

            // The first press only sets the mode and shows the cursor on the first language.
            Program.Run("UI/DOWN gamepad");
            Assert.True(InputManager.instance.InitialInput());
            Assert.Equal(InputManager.InputMode.ゲームパッド, InputManager.instance.m_CurInputMode);
            Assert.Equal("Japanese", Highlighted());
            Program.Run("UI/DOWN gamepad");
            Assert.Equal("Simplified Chinese", Highlighted());

            // The mouse takes over: the highlight follows the pointer and the cursor keys do nothing.
            Program.Run("point Japanese");
            Assert.Equal(InputManager.InputMode.マウスとキーボード, InputManager.instance.m_CurInputMode);
            Program.Run("UI/DOWN keyboard");
            Assert.Equal("Japanese", Highlighted());

            // Back on the gamepad, its decision picks the entry its cursor stands on.
            Program.Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Equal(Language.簡体中国語, GManager.instance.m_SettingData.m_Language);
        }
    }
}
