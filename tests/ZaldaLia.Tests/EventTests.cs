using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 23: scripted events, their triggers, text scenes, the merchant's talk and choices.</summary>
    public class EventTests : GameTest
    {
        TextMeshProUGUI m_Message;
        Transform m_Player;

        /// <summary>Sends a Unity message (e.g. OnTriggerEnter) to a component, as the engine does by name.</summary>
        internal static void Message(Component target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);

        /// <summary>The boot managers with the guide marks and the movie screen that every scripted scene uses (call inside Engine.Build).</summary>
        internal static void EventManagers()
        {
            Managers();
            Add<GuideMarkDisplayManager>("GuideMarkDisplayManager", ("m_Image_GuideMark", Ui<Image>("Mark")), ("m_Image_ItemIcon", Ui<Image>("Icon")), ("m_Text_ItemNum", Ui<TextMeshProUGUI>("Num")));
            Add<MovieManager>("MovieManager", ("m_VideoPlayer", Ui<VideoPlayer>("Video")), ("m_RawImageObj", new GameObject("Screen")),
                ("m_Text", Ui<TextMeshProUGUI>("Subtitle")), ("m_PauseText", new GameObject("Paused")));
        }

        /// <summary>The boot managers, the guide marks, the movie screen and the player, as a play area holds them; extra builds the scene's events.</summary>
        void BuildScene(System.Action extra)
        {
            Engine.Build(() =>
            {
                EventManagers();
                m_Player = Ui<Collider>("Player").transform;
                m_Player.tag = "Player";
                m_Player.position = new Vector3(0f, 0f, 10f);
                extra();
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step();
            m_Message = (TextMeshProUGUI)SerializedFields.Get(GameMessageManager.instance, "m_Text_Message");
        }

        static T Controller<T>(string name, params GameEventController.GameEvent[] events) where T : GameEventController =>
            Add<T>(name, ("m_GameEventList", new List<GameEventController.GameEvent>(events)));

        static GameEventController.FlagChangeEvent Sets(Flag flag) =>
            new GameEventController.FlagChangeEvent { m_Changes = new[] { Add<FlagChange>("Change", ("m_TargetFlag", flag)) } };

        static GameEventControllerForTextEvent.TextEvent Line() => new GameEventControllerForTextEvent.TextEvent(null);

        static bool Has(Flag flag) => BitCalculator.FlagCheck(flag);

        [Fact]
        public void WalkingIntoTheTriggerShowsTheLinesOneByOneOnNext()
        {
            GameEventTriggerByCollider trigger = null;
            BuildScene(() =>
            {
                var scene = Controller<GameEventControllerForTextEvent>("Talk", Line(), Sets(Flag.異界に迷い込んだ), Line());
                SerializedFields.Set(scene, "m_TextAssets", new[] { new TextAsset("暗い。\r\nどこだ、ここは。") });
                trigger = Add<GameEventTriggerByCollider>("Trigger", ("m_GameEventController", scene));
            });

            Message(trigger, "OnTriggerEnter", m_Player.GetComponent<Collider>());
            Engine.Step(2);
            Assert.Equal("暗い。", m_Message.text);
            Assert.False(Has(Flag.異界に迷い込んだ));

            InputSystem.Tap("Event/Next", Gamepad.current);
            Engine.Step(5);
            Assert.Equal("どこだ、ここは。", m_Message.text);
            Assert.True(Has(Flag.異界に迷い込んだ));

            InputSystem.Tap("Event/Next", Gamepad.current);
            Engine.Step(5);
            Assert.False(m_Message.enabled);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimedEventOfAnAutoTextSceneRunsAtItsSecond()
        {
            AudioSource door = null;
            BuildScene(() =>
            {
                door = Ui<AudioSource>("Door");
                var knock = new GameEventControllerForTextEvent.SeEventEX { m_AudioSource = door, m_AudioClip = new AudioClip() };
                SerializedFields.Set(knock, "m_Time", 3);
                var scene = Controller<GameEventControllerForTextEvent>("Talk", Line(), knock, Line());
                SerializedFields.Set(scene, "m_TextAssets", new[] { new TextAsset("Hm.\r\nA knock.") });
                SerializedFields.Set(scene, "m_Auto", true);
                Add<GameEventAutoTrigger>("Auto", ("m_GameEventController", scene));
            });

            // The short first line stays one second by itself; the knock waits for the scene's third second.
            Engine.Step(100);
            Assert.False(door.isPlaying);
            Assert.Equal("Hm.", m_Message.text);
            Engine.Step(60);
            Assert.True(door.isPlaying);
            Assert.Equal("A knock.", m_Message.text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MultiControllerRunsItsScenesInTurnOrTogether()
        {
            MultiGameEventController inTurn = null, together = null;
            BuildScene(() =>
            {
                GameEventController Scene(Flag flag) => Controller<GameEventController>("Scene", new GameEventController.WaitEvent { m_WaitTime = 1 }, Sets(flag));
                inTurn = Add<MultiGameEventController>("InTurn", ("m_GameEventControllerArray", new[] { Scene(Flag.駅事務室にて懐中電灯を入手した), Scene(Flag.駅改札を開けるボタンを押した) }));
                together = Add<MultiGameEventController>("Together", ("m_GameEventControllerArray", new[] { Scene(Flag.駅トイレにて傘を入手した), Scene(Flag.駅前にて敵と初めて会敵した) }),
                    ("m_Simultaneous", true));
                // Player stands at z 10: the first zone reaches it, the second only once the player walks in.
                Add<GameEventTriggerByDistance>("Near", ("m_Controller", inTurn), ("m_Character", m_Player), ("m_SqrDist", 400));
                var far = Add<GameEventTriggerByDistance>("Far", ("m_Controller", together), ("m_Character", m_Player), ("m_SqrDist", 4));
                far.transform.position = new Vector3(0f, 0f, 30f);
            });

            Engine.Step(65);
            Assert.True(Has(Flag.駅事務室にて懐中電灯を入手した));
            Assert.False(Has(Flag.駅改札を開けるボタンを押した));
            Assert.False(Has(Flag.駅トイレにて傘を入手した));
            Engine.Step(60);
            Assert.True(Has(Flag.駅改札を開けるボタンを押した));

            m_Player.position = new Vector3(0f, 0f, 29f);
            Engine.Step(60);
            Assert.True(Has(Flag.駅トイレにて傘を入手した));
            Assert.True(Has(Flag.駅前にて敵と初めて会敵した));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MerchantTellsTheTalkOfTheFlagNotTheCommonOneAndThenOpensTheShop()
        {
            GameEventControllerForMerchant merchant = null;
            BuildScene(() =>
            {
                var common = Controller<GameEventControllerForTextEvent>("Common", Line());
                SerializedFields.Set(common, "m_TextAssets", new[] { new TextAsset("Welcome.") });
                var talk = new GameEventControllerForMerchant.TalkEvent { m_StartFlag = Flag.異界に迷い込んだ, m_EndFlag = Flag.駅前にて敵と初めて会敵した,
                    m_GameEventController = Controller<GameEventController>("FirstMeeting", Sets(Flag.駅前にて敵と初めて会敵した)) };
                merchant = Controller<GameEventControllerForMerchant>("Merchant");
                SerializedFields.Set(merchant, "m_TalkEventArray", new[] { talk });
                SerializedFields.Set(merchant, "m_CommonTalk", common);
                SerializedFields.Set(merchant, "m_ShopEvent", Controller<GameEventController>("Shop", Sets(Flag.駅トイレにて傘を入手した)));
            });
            BitCalculator.FlagChange(Flag.異界に迷い込んだ);

            merchant.StartCoroutine(merchant.Execute());
            Engine.Step(10);

            Assert.True(Has(Flag.駅前にて敵と初めて会敵した));
            Assert.True(Has(Flag.駅トイレにて傘を入手した));
            Assert.NotEqual("Welcome.", m_Message.text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ChoiceMadeInTheSelectionMenuSetsTheFlagOfThatLine()
        {
            GameObject menu = null;
            BuildScene(() =>
            {
                menu = new GameObject("SelectionMenu");
                var selections = new SelectionMenuController.Selection[3];
                for (int i = 0; i < 3; i++)
                    selections[i] = new SelectionMenuController.Selection { m_SelectionObj = new GameObject("Option"), m_Image = Ui<Image>("Button"), m_Text = Ui<TextMeshProUGUI>("Label") };
                Add<SelectionMenuController>("SelectionMenuController", ("m_Menu", menu), ("m_Selections", selections)).enabled = false;
                var choice = new GameEventController.SelectEvent1 { m_FlagArray = new[] { Flag.異界に迷い込んだ, Flag.駅改札を開けるボタンを押した }, m_EventArray = new FlagEventBase[2] };
                SerializedFields.Set(choice, "m_TextAssets", new[] { new TextAsset("Leave it\r\nPress the button") });
                var scene = Controller<GameEventController>("Button", choice);
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            Engine.Step(2);
            Assert.True(menu.activeSelf);

            Press("UI/DOWN");
            Press("UI/DECISION_GAMEPAD", 3);

            Assert.False(menu.activeSelf);
            Assert.True(Has(Flag.駅改札を開けるボタンを押した));
            Assert.False(Has(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MovieSceneCanBePausedAndSkippedToItsEnd()
        {
            VideoPlayer video = null;
            GameObject paused = null;
            BuildScene(() =>
            {
                var movie = new GameEventController.MovieEvent();
                SerializedFields.Set(movie, "m_VideoClip", SerializedFields.Set(new VideoClip(), "m_FrameCount", 300UL));
                var scene = Controller<GameEventController>("Cutscene", new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント }, movie,
                    Sets(Flag.異界に迷い込んだ), new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.ゲーム });
                scene.m_Skippable = true;
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            video = (VideoPlayer)SerializedFields.Get(MovieManager.instance, "m_VideoPlayer");
            paused = (GameObject)SerializedFields.Get(MovieManager.instance, "m_PauseText");
            Engine.Step(20);
            Assert.True(video.isPlaying);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);

            Press("Event/Pause");
            long frame = video.frame;
            Engine.Step(20);
            Assert.Equal(frame, video.frame);
            Assert.True(paused.activeSelf);
            Press("Event/Skip");
            Assert.True(video.isPlaying is false && video.frame == frame, "skip is ignored while paused");

            Press("Event/Pause");
            Press("Event/Skip", 5);
            Assert.False(video.isPlaying);
            Assert.True(Has(Flag.異界に迷い込んだ));
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }
    }
}
