using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia.Start
{
    /// <summary>
    /// Plays the Unity player's part: registers the scenes, builds the first one, then reads one
    /// command a line from standard input, runs frames and prints what the screen shows.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames run after each input line, so the game has answered before the screen is printed.</summary>
        public const int FramesPerInput = 10;

        public static int Main(string[] args)
        {
            Scenes.Start();
            Console.Out.Write(ScreenText.Show());

            string line;
            int urls = 0;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    Run(line);
                }
                catch (ArgumentException e)
                {
                    Console.Out.WriteLine("? " + e.Message);
                    continue;
                }
                Console.Out.WriteLine("> " + line);
                // Addresses the game handed to the browser (Application.OpenURL) since the last screen.
                for (; urls < Engine.OpenedUrls.Count; urls++) Console.Out.WriteLine("(opened " + Engine.OpenedUrls[urls] + ")");
                Console.Out.Write(ScreenText.Show());
            }

            // Scripts' exceptions are logged as they happen (Debug.LogException); a run with any ends in failure.
            if (Engine.Errors.Count > 0)
            {
                Console.Error.WriteLine(Engine.Errors.Count + " exception(s) in scripts:");
                foreach (Exception e in Engine.Errors) Console.Error.WriteLine("  " + e.GetType().Name + ": " + e.Message);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// One command: "wait N"; "Map/Action" taps it (on its first binding's device, or the one
        /// named after it: keyboard, mouse, gamepad); "hold Map/Action [x y] [device]" and
        /// "release Map/Action [device]"; "click TEXT" and "point TEXT" use the mouse on the
        /// visible text.
        /// </summary>
        public static void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    Engine.Step(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1);
                    return;
                case "hold":
                    if (words.Length >= 4 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                        InputSystem.Set(words[1], new Vector2(x, float.Parse(words[3], CultureInfo.InvariantCulture)), Device(words, 4));
                    else
                        InputSystem.Press(words[1], Device(words, 2));
                    break;
                case "release":
                    if (words[1].EndsWith("Move") || words[1].EndsWith("Look")) InputSystem.Set(words[1], Vector2.zero, Device(words, 2));
                    else InputSystem.Release(words[1], Device(words, 2));
                    break;
                case "point":
                case "click":
                    Vector3 at = ScreenText.Find(line.Substring(words[0].Length).Trim());
                    InputSystem.Set("UI/MOUSEPOS", at, Mouse.current);
                    if (words[0] == "click")
                    {
                        Engine.Step(2);
                        InputSystem.Tap("UI/DECISION_MOUSE", Mouse.current);
                    }
                    break;
                default:
                    if (!words[0].Contains("/")) throw new ArgumentException("unknown command: " + line);
                    InputSystem.Tap(words[0], Device(words, 1));
                    break;
            }
            Engine.Step(FramesPerInput);
        }

        static InputDevice Device(string[] words, int at)
        {
            if (words.Length <= at) return null;
            switch (words[at].ToLowerInvariant())
            {
                case "keyboard": return Keyboard.current;
                case "mouse": return Mouse.current;
                case "gamepad": return Gamepad.current;
                default: throw new ArgumentException("unknown device: " + words[at]);
            }
        }
    }
}
