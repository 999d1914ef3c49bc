using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldaLia.Tests
{
    /// <summary>
    /// Base of the tests: a new run of the engine stand-in with its data folder in a fresh
    /// temporary folder, cleared again afterwards.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            Engine.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "zaldalia-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Application.DataPathVariable, DataPath);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        /// <summary>A text file shipped in src/Texts.</summary>
        protected static TextAsset Text(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Texts", file)));

        /// <summary>A component on a new object, under the parent when one is given.</summary>
        protected static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        /// <summary>The boot scene's managers as the start builds them, with the guide, explainer and message managers a scene's UI holds (call inside Engine.Build).</summary>
        protected static void Managers()
        {
            Start.BootScene.BuildManagers();
            Add<EventSystem>("EventSystem");
            Guide();
            Add<UiExplainer>("UiExplainer", ("m_Image_Guide", Ui<Image>("ExplainBack")), ("m_Text_Guide", Ui<TextMeshProUGUI>("Explain")),
                ("m_TextAssets_Guide", new[] { Text("UiExplanation.txt") }));
            Add<GameMessageManager>("GameMessageManager", ("m_Image", Ui<Image>("MessageBack")), ("m_Text_Message", Ui<TextMeshProUGUI>("Message")),
                ("m_TextAssets_Message", new[] { Text("GameMessage.txt") }));
        }

        /// <summary>The control guide with its text object "Guide" (call inside Engine.Build).</summary>
        protected static OperationGuideManager Guide() =>
            Add<OperationGuideManager>("OperationGuideManager", ("m_Image_OperationGuide", Ui<Image>("GuideBack")), ("m_Text_OperationGuide", Ui<TextMeshProUGUI>("Guide")),
                ("m_TextAssets_OperationGuide_MouseAndKeyboard", new[] { Text("OperationGuide_MouseAndKeyboard.txt") }),
                ("m_TextAssets_OperationGuide_Gamepad", new[] { Text("OperationGuide_Gamepad.txt") }));

        /// <summary>
        /// A concrete floor of the given width and a player standing on it at the given point, looking
        /// along +z, as a game scene holds them (call inside Engine.Build).
        /// </summary>
        protected static PlayerManager Player(Vector3 position = default, float floorSize = 50f)
        {
            Collider floor = Add<Collider>("Floor", ("m_Size", new Vector3(floorSize, 1f, floorSize)));
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            floor.tag = "Ground_Concrete";

            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = position + new Vector3(0f, 0.9f, 0f);
            CharacterController cc = player.AddComponent<CharacterController>();
            SerializedFields.Set(cc, "m_Height", 1.8f);
            AudioSource audio = player.AddComponent<AudioSource>();

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.SetParent(player.transform, false);
            camera.transform.localPosition = new Vector3(0f, 0.8f, 0f);
            camera.AddComponent<Camera>();

            var light = new GameObject("FlashLight").AddComponent<Light>();
            light.transform.SetParent(camera.transform, false);
            var unarmed = new GameObject("Unarmed").AddComponent<WeaponController>();

            var manager = player.AddComponent<PlayerManager>();
            SerializedFields.Set(manager, "m_CharacterController", cc);
            SerializedFields.Set(manager.m_Look, "m_PlayerObj", player.transform);
            SerializedFields.Set(manager.m_Move, "m_CharacterController", cc);
            SerializedFields.Set(manager.m_FootStep, "m_PlayerObj", player.transform);
            SerializedFields.Set(manager.m_FootStep, "m_AudioSource", audio);
            SerializedFields.Set(manager.m_FootStep, "m_CharacterController", cc);
            SerializedFields.Set(SerializedFields.Get(manager, "m_Landing"), "m_AudioSource", audio);
            SerializedFields.Set(SerializedFields.Get(manager, "m_FlashLight"), "m_Light", light);
            SerializedFields.Set(SerializedFields.Get(manager, "m_Weapon"), "m_Weapons", new[] { unarmed });

            return manager;
        }

        /// <summary>Taps an action on the gamepad and runs the frames the game needs to answer.</summary>
        protected static void Press(string action, int frames = 2)
        {
            InputSystem.Tap(action, Gamepad.current);
            Engine.Step(frames);
        }

        /// <summary>Adds a component on a new object with its serialized fields set, as a scene holds it (call inside Engine.Build).</summary>
        protected static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            T component = new GameObject(name).AddComponent<T>();
            foreach (var (field, value) in fields) SerializedFields.Set(component, field, value);
            return component;
        }
    }
}
