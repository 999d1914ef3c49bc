/*
 * Drives a built player through the input system and checks walking, running, crouching, looking,
 * item pickup and the flashlight by stepping frames. Each test first calls BuildScene, which
 * builds the managers and the player inside one Engine.Build, runs the optional hooks, switches to
 * mode ゲーム and steps five frames, filling m_Player and m_Camera for the test to read. A test then
 * sets, presses or taps an action on a device, steps frames with Engine.Step, asserts positions,
 * angles or game data, and ends by requiring Engine.Errors to be empty.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 13 and 14: the player walks, runs, crouches and picks up items.</summary>
    public class PlayerTests : GameTest
    {
        PlayerManager m_Player;
        /// <summary>
        /// The camera under the player; the crouch, look and flashlight tests read its height, tilt
        /// and child FlashLight.
        /// </summary>
        Camera m_Camera;

        /// <summary>
        /// The boot objects and a player standing on a concrete floor at the origin, looking along +z,
        /// as a game scene holds them; extra builds the scene's own objects. Ends in mode ゲーム.
        /// </summary>
        void BuildScene(System.Action extra = null, System.Action beforeStart = null)
        {
            Engine.Build(() =>
            {
                Add<GManager>("GManager");
                Add<InputManager>("InputManager");
                Add<ModeManager>("ModeManager");

                m_Player = Player();
                m_Camera = m_Player.GetComponentInChildren<Camera>();
                // extra runs inside the same build, so whatever it adds exists before any frame is
                // stepped.
                extra?.Invoke();
            });
            // beforeStart runs after the build but before the mode switch; the flashlight test
            // sets its flag here so it is in place before play begins.
            beforeStart?.Invoke();
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            // The player lands on the floor and its parts start.
            Engine.Step(5);
        }


        /// <summary>Distance the player covers along +z in the given frames while the move action is held forward.</summary>
        float Advance(int frames)
        {
            float start = m_Player.transform.position.z;
            Engine.Step(frames);
            // Only z is compared, so sideways drift is not counted.
            return m_Player.transform.position.z - start;
        }

        [Fact]
        public void MoveActionWalksForwardAndRunningIsFaster()
        {
            BuildScene();

            InputSystem.Set("Game/Move", new Vector2(0f, 1f), Keyboard.current);
            // These two frames fall outside the measured span, so the first frames of movement are
            // not sampled.
            Engine.Step(2);
            float walked = Advance(50);

            InputSystem.Press("Game/Run", Keyboard.current);
            Engine.Step(2);
            float ran = Advance(50);

            // The message treats 50 frames as one second, so walked > 1 means more than 1 m per
            // second.
            Assert.True(walked > 1f, $"walked {walked} m in one second");
            // Running must beat walking by over half: 1.2 m walked needs more than 1.8 m run.
            Assert.True(ran > walked * 1.5f, $"ran {ran} m against {walked} m walking");
            // The height, to two decimals, is still 0.9 after both spans.
            Assert.Equal(0.9f, m_Player.transform.position.y, 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void CrouchActionLowersTheCamera()
        {
            BuildScene();
            float standing = m_Camera.transform.position.y;

            InputSystem.Tap("Game/Crouch", Keyboard.current);
            // Sixty frames let the camera settle before it must sit more than 1 m below its
            // standing height.
            Engine.Step(60);

            Assert.True(m_Camera.transform.position.y < standing - 1f, $"camera at {m_Camera.transform.position.y}, standing {standing}");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void InteractPicksUpAFieldItemInRange()
        {
            ItemObject ammo = null;
            BuildScene(() =>
            {
                // The item-get message names the item and adds the shared line of the messages.
                Add<ItemExplainer>("ItemExplainer", ("m_TextAssets", new[] { Text("ItemExplanation.txt") }));
                Add<GameMessageManager>("GameMessageManager",
                    ("m_Image", new GameObject("MessageBack").AddComponent<Image>()),
                    ("m_Text_Message", new GameObject("Message").AddComponent<TextMeshProUGUI>()),
                    ("m_TextAssets_Message", new[] { Text("GameMessage.txt") }));

                ammo = Add<ItemObject>("Ammo", ("m_ItemName", ItemName.ハンドガンの弾), ("m_Number", 10));
                SerializedFields.Set(ammo.gameObject.AddComponent<Collider>(), "m_Size", new Vector3(0.3f, 0.3f, 0.3f));
                // Two metres ahead at 1.7 m, in front of a player looking along +z.
                ammo.transform.position = new Vector3(0f, 1.7f, 2f);
                Add<ItemGetDataManager>("ItemGetDataManager", ("m_ItemObjects", new[] { ammo }));
            });

            InputSystem.Tap("Game/Interact", Keyboard.current);
            Engine.Step(3);

            // First throws if no stack of this ammo is held, so a failed pickup fails here.
            ItemVariableData held = GManager.instance.m_GameData.m_ItemsInPossession.First(i => i.m_ItemName == ItemName.ハンドガンの弾);
            Assert.Equal(10, held.m_Number);
            // The picked object is deactivated, and activeSelf is what is checked.
            Assert.False(ammo.gameObject.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MouseTurnsTheBodyAndTiltsTheCameraAndQuickTurnFacesBack()
        {
            BuildScene();

            InputSystem.Set("Game/Look", new Vector2(100f, 50f), Mouse.current);
            Engine.Step();
            // The look value is zeroed after one frame, so a single frame of turn applies: 100 ×
            // 0.2 = 20° of yaw, 50 × 0.2 = 10° of pitch.
            InputSystem.Set("Game/Look", Vector2.zero, Mouse.current);
            Engine.Step();
            // 0.2 degrees per count: 20 degrees right, the view 10 degrees up.
            Assert.Equal(20f, m_Player.transform.eulerAngles.y, 1);
            // Ten degrees up reads as a local x of 350, since Unity reports euler angles in the
            // range 0 to 360.
            Assert.Equal(350f, m_Camera.transform.localEulerAngles.x, 1);

            InputSystem.Tap("Game/QuickTurn", Keyboard.current);
            Engine.Step(30);
            // The quick turn adds 180° to the 20° yaw, reaching 200° within 30 frames.
            Assert.Equal(200f, m_Player.transform.eulerAngles.y, 1);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FlashLightSwitchesOnlyOnceItHasBeenFound(bool found)
        {
            BuildScene(beforeStart: () => { if (found) BitCalculator.FlagChange(Flag.駅事務室にて懐中電灯を入手した); });
            Light light = m_Camera.transform.Find("FlashLight").GetComponent<Light>();
            // The starting state is recorded, so the test holds whether the light begins on or
            // off.
            bool before = light.enabled;

            InputSystem.Tap("Game/FlashLight", Keyboard.current);
            Engine.Step(2);

            Assert.Equal(found, light.gameObject.activeSelf);
            // Without the flag, enabled must not change; with it, enabled must flip.
            Assert.Equal(found, light.enabled != before);
            InputSystem.Tap("Game/FlashLight", Keyboard.current);
            Engine.Step(2);
            // A second tap returns enabled to its starting value in both cases.
            Assert.Equal(before, light.enabled);
            Assert.Empty(Engine.Errors);
        }
    }
}
