using System.Linq;
using System.Reflection;
using UnityEngine;
using ZaldaLia.Start;

namespace ZaldaLia.Tests
{
    /// <summary>Paths into the game that several tests take, through the start's own scene builders.</summary>
    public static class TestPaths
    {
        /// <summary>Runs the start's commands, one after another.</summary>
        public static void Run(params string[] lines)
        {
            foreach (string line in lines) Program.Run(line);
        }

        /// <summary>The texts the screen shows.</summary>
        public static string[] Screen() => ScreenText.Visible().Select(t => t.text).ToArray();

        /// <summary>Gamepad buttons (UI map), each followed by the time a submenu takes to open.</summary>
        public static void Pad(params string[] buttons)
        {
            foreach (string button in buttons) Run("UI/" + button + " gamepad", "wait 20");
        }

        /// <summary>
        /// First launch, the title's trial entry, the first part on Normal: ends in the game scene
        /// (LawFirm1_Trial) in mode ゲーム, and gives the game's data.
        /// </summary>
        public static GameData StartTrialGame()
        {
            Scenes.Start();
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 300", "UI/DECISION_GAMEPAD gamepad",
                "UI/DECISION_GAMEPAD gamepad", "UI/DECISION_GAMEPAD gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad",
                "wait 60", "UI/DECISION_GAMEPAD gamepad", "wait 150");
            return GManager.instance.m_GameData;
        }

        /// <summary>Sends a Unity message (OnTriggerEnter and the like) as the physics would.</summary>
        public static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }
}
