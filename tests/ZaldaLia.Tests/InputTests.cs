using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace ZaldaLia.Tests
{
    public class InputTests : GameTest
    {
        // A one-column menu of three entries that drives its cursor as PauseMenu_Main does.
        private class ListMenu : MonoBehaviour
        {
            private readonly UiGamePadController m_Gamepad = new UiGamePadController(3, 1);
            public int m_Index;
            public int m_Picked = -1;
            public bool m_Answered;

            private void Update()
            {
                m_Answered = m_Gamepad.UiEvent(index => m_Picked = index, out int index, out _);
                if (m_Answered) m_Index = index;
            }
        }

        [Fact]
        public void GamepadPicksTheEntryBelowUntilTheMouseIsUsed()
        {
            ListMenu menu = null;
            Engine.Build(() =>
            {
                Add<InputManager>("InputManager");
                menu = Add<ListMenu>("Menu");
            });
            Engine.Step();
            Assert.False(InputManager.instance.InitialInput());

            InputSystem.Tap("UI/DOWN", Gamepad.current);
            Engine.Step();
            InputSystem.Tap("UI/DECISION_GAMEPAD", Gamepad.current);
            Engine.Step();

            Assert.True(InputManager.instance.InitialInput());
            Assert.Equal(InputManager.InputMode.ゲームパッド, InputManager.instance.m_CurInputMode);
            Assert.Equal(1, menu.m_Index);
            Assert.Equal(1, menu.m_Picked);

            InputSystem.Set("UI/MOUSEPOS", new Vector2(320, 240), Mouse.current);
            Engine.Step();

            Assert.Equal(InputManager.InputMode.マウスとキーボード, InputManager.instance.m_CurInputMode);
            Assert.False(menu.m_Answered);
        }
    }
}
