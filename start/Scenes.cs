using System;
using UnityEngine;

namespace ZaldaLia.Start
{
    /// <summary>
    /// The scenes the player loads: the first scene (boot objects and the opening), the title,
    /// and one game scene serving every play area's name, since the areas' own contents are
    /// engine scenes that are not written.
    /// </summary>
    public static class Scenes
    {
        public const string First = "Opening";

        public static void Register()
        {
            Engine.RegisterScene(First, BootScene.Build);
            var names = new SceneManager();
            foreach (SceneName scene in Enum.GetValues(typeof(SceneName)))
            {
                string name = names.GetSceneNameStr(scene);
                // GetSceneNameStr sends every scene it does not list to the title's fallback name.
                if (scene == SceneName.タイトル画面 || scene == SceneName.オープニング || scene == SceneName.ゲームシーン)
                    Engine.RegisterScene(name, TitleScene.Build);
                else
                    Engine.RegisterScene(name, GameScene.Build);
            }
        }

        /// <summary>Registers the scenes and loads the first one, as the player does on launch.</summary>
        public static void Start()
        {
            ScreenText.Highlights.Clear();
            Register();
            Engine.LoadScene(First);
        }
    }
}
