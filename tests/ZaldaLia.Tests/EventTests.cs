/*
 * Scripted scene events are tested here by building them inside Engine.Build, starting them from a
 * collider trigger, a distance zone, an auto trigger or a direct Execute coroutine, and then
 * stepping frames and sending input. Results are checked through flags, screen text and component
 * state. BuildScene starts the trial game before the build because the build delegates use the
 * player's transform. Controller, Sets and Line assemble the event lists the controllers run in
 * order. Every test ends by requiring Engine.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 23: scripted events, their triggers, text scenes, the merchant's talk and choices.</summary>
    public class EventTests : GameTest
    {
        /// <summary>
        /// Text component of the game message manager, read after each build; tests compare its
        /// text and whether it is enabled.
        /// </summary>
        TextMeshProUGUI m_Message;
        /// <summary>
        /// Set before Engine.Build runs, because the build delegates pass it to triggers as the
        /// character to watch.
        /// </summary>
        Transform m_Player;

        /// <summary>The boot managers with the guide marks and the movie screen that every scripted scene uses (call inside Engine.Build).</summary>
        internal static void EventManagers()
        {
            // Base managers first, then a guide mark manager whose three serialized fields are
            // wired to new UI elements.
            Managers();
            Add<GuideMarkDisplayManager>("GuideMarkDisplayManager", ("m_Image_GuideMark", Ui<Image>("Mark")), ("m_Image_ItemIcon", Ui<Image>("Icon")), ("m_Text_ItemNum", Ui<TextMeshProUGUI>("Num")));
            // The movie screen is hung under a new canvas transform.
            Start.BootScene.Movie(new GameObject("Canvas").transform);
        }

        /// <summary>The game scene the start has loaded, the player at its first arrival point; extra builds the scene's events.</summary>
        void BuildScene(System.Action extra)
        {
            // Must come first: the extra delegate reads m_Player, which needs the started game's
            // player.
            TestPaths.StartTrialGame();
            m_Player = PlayerManager.instance.transform;
            Engine.Build(extra);
            // One step lets the newly built components start before the test acts.
            Engine.Step();
            // Read through SerializedFields because the field is serialized and not exposed.
            m_Message = (TextMeshProUGUI)SerializedFields.Get(GameMessageManager.instance, "m_Text_Message");
        }

        /// <summary>
        /// Adds a controller of type T whose m_GameEventList is a new list of the given events, in
        /// order; with no events the list is empty, as for the merchant.
        /// </summary>
        static T Controller<T>(string name, params GameEventController.GameEvent[] events) where T : GameEventController =>
            Add<T>(name, ("m_GameEventList", new List<GameEventController.GameEvent>(events)));

        /// <summary>
        /// A flag change with a single FlagChange component targeting the flag; running it is what
        /// makes Has(flag) true in these tests.
        /// </summary>
        static GameEventController.FlagChangeEvent Sets(Flag flag) =>
            new GameEventController.FlagChangeEvent { m_Changes = new[] { Add<FlagChange>("Change", ("m_TargetFlag", flag)) } };

        /// <summary>
        /// One text event; the tests pair each one with the next line of the controller's
        /// m_TextAssets, split at line breaks.
        /// </summary>
        static GameEventControllerForTextEvent.TextEvent Line() => new GameEventControllerForTextEvent.TextEvent(null);

        static bool Has(Flag flag) => BitCalculator.FlagCheck(flag);

        /// <summary>
        /// Line, flag change, line: the flag may only be set once the first line is dismissed.
        /// </summary>
        [Fact]
        public void WalkingIntoTheTriggerShowsTheLinesOneByOneOnNext()
        {
            // Declared outside so the build delegate can hand the trigger back to the test body.
            GameEventTriggerByCollider trigger = null;
            BuildScene(() =>
            {
                var scene = Controller<GameEventControllerForTextEvent>("Talk", Line(), Sets(Flag.異界に迷い込んだ), Line());
                SerializedFields.Set(scene, "m_TextAssets", new[] { new TextAsset("暗い。\r\nどこだ、ここは。") });
                trigger = Add<GameEventTriggerByCollider>("Trigger", ("m_GameEventController", scene));
            });

            // Sends OnTriggerEnter with the player's collider, as if the player walked into the
            // trigger.
            TestPaths.Send(trigger, "OnTriggerEnter", m_Player.GetComponent<Collider>());
            Engine.Step(2);
            Assert.Equal("暗い。", m_Message.text);
            // The flag change sits after the first line, so it has not run yet.
            Assert.False(Has(Flag.異界に迷い込んだ));

            // Next runs the flag change and then shows the second line.
            InputSystem.Tap("Event/Next", Gamepad.current);
            Engine.Step(5);
            Assert.Equal("どこだ、ここは。", m_Message.text);
            Assert.True(Has(Flag.異界に迷い込んだ));

            InputSystem.Tap("Event/Next", Gamepad.current);
            Engine.Step(5);
            // After the last line the message is hidden, which shows that the scene ended.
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
                // A sound event with its own start time, set to 3 below through its serialized
                // m_Time.
                var knock = new GameEventControllerForTextEvent.SeEventEX { m_AudioSource = door, m_AudioClip = new AudioClip() };
                SerializedFields.Set(knock, "m_Time", 3);
                var scene = Controller<GameEventControllerForTextEvent>("Talk", Line(), knock, Line());
                SerializedFields.Set(scene, "m_TextAssets", new[] { new TextAsset("Hm.\r\nA knock.") });
                // m_Auto makes the lines advance without Next being pressed.
                SerializedFields.Set(scene, "m_Auto", true);
                // The auto trigger starts the scene without any player action.
                Add<GameEventAutoTrigger>("Auto", ("m_GameEventController", scene));
            });

            // The short first line stays one second by itself; the knock waits for the scene's third second.
            Engine.Step(100);
            Assert.False(door.isPlaying);
            Assert.Equal("Hm.", m_Message.text);
            // Sixty more steps pass the third second: the knock is playing and the second line is
            // showing.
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
                // Each call makes a new controller that waits m_WaitTime 1 and then sets its flag.
                GameEventController Scene(Flag flag) => Controller<GameEventController>("Scene", new GameEventController.WaitEvent { m_WaitTime = 1 }, Sets(flag));
                // Without m_Simultaneous the two scenes run in turn, so the second flag waits for
                // the first scene's wait and flag.
                inTurn = Add<MultiGameEventController>("InTurn", ("m_GameEventControllerArray", new[] { Scene(Flag.駅事務室にて懐中電灯を入手した), Scene(Flag.駅改札を開けるボタンを押した) }));
                together = Add<MultiGameEventController>("Together", ("m_GameEventControllerArray", new[] { Scene(Flag.駅トイレにて傘を入手した), Scene(Flag.駅前にて敵と初めて会敵した) }),
                    ("m_Simultaneous", true));
                // Player stands at z 10: the first zone reaches it, the second only once the player walks in.
                Add<GameEventTriggerByDistance>("Near", ("m_Controller", inTurn), ("m_Character", m_Player), ("m_SqrDist", 400));
                // m_SqrDist is a squared distance: 4 means 2 m. At z 30 the player at z 10 is 20 m
                // away, squared 400, so this zone stays idle, while the near zone (400, so 20 m)
                // reaches 10 m.
                var far = Add<GameEventTriggerByDistance>("Far", ("m_Controller", together), ("m_Character", m_Player), ("m_SqrDist", 4));
                far.transform.position = new Vector3(0f, 0f, 30f);
            });

            // After 65 steps only the first in-turn scene has finished; the second is still
            // waiting.
            Engine.Step(65);
            Assert.True(Has(Flag.駅事務室にて懐中電灯を入手した));
            Assert.False(Has(Flag.駅改札を開けるボタンを押した));
            Assert.False(Has(Flag.駅トイレにて傘を入手した));
            Engine.Step(60);
            Assert.True(Has(Flag.駅改札を開けるボタンを押した));

            // At z 29 the player is 1 m from the far zone, squared 1 < 4, so it fires.
            m_Player.position = new Vector3(0f, 0f, 29f);
            Engine.Step(60);
            // Both flags arrive within the same 60 steps because m_Simultaneous runs both
            // one-second scenes at once.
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
                // A common talk the merchant must not use while a flag talk applies.
                var common = Controller<GameEventControllerForTextEvent>("Common", Line());
                SerializedFields.Set(common, "m_TextAssets", new[] { new TextAsset("Welcome.") });
                // The talk applies from m_StartFlag; its controller sets m_EndFlag.
                var talk = new GameEventControllerForMerchant.TalkEvent { m_StartFlag = Flag.異界に迷い込んだ, m_EndFlag = Flag.駅前にて敵と初めて会敵した,
                    m_GameEventController = Controller<GameEventController>("FirstMeeting", Sets(Flag.駅前にて敵と初めて会敵した)) };
                // No events of its own: the talk array, common talk and shop event set below drive
                // it.
                merchant = Controller<GameEventControllerForMerchant>("Merchant");
                SerializedFields.Set(merchant, "m_TalkEventArray", new[] { talk });
                SerializedFields.Set(merchant, "m_CommonTalk", common);
                SerializedFields.Set(merchant, "m_ShopEvent", Controller<GameEventController>("Shop", Sets(Flag.駅トイレにて傘を入手した)));
            });
            // Sets the talk's start flag after the build, so the flag talk applies when the
            // merchant runs.
            BitCalculator.FlagChange(Flag.異界に迷い込んだ);

            // Runs the merchant directly as a coroutine, with no trigger.
            merchant.StartCoroutine(merchant.Execute());
            Engine.Step(10);

            // The end flag comes from the talk's controller and the second flag from the shop
            // event, so both ran; the common welcome was not shown.
            Assert.True(Has(Flag.駅前にて敵と初めて会敵した));
            Assert.True(Has(Flag.駅トイレにて傘を入手した));
            Assert.NotEqual("Welcome.", m_Message.text);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ChoiceMadeInTheSelectionMenuSetsTheFlagOfThatLine()
        {
            BuildScene(() =>
            {
                // One flag per menu line, in the order of the text lines; m_EventArray holds two
                // empty slots.
                var choice = new GameEventController.SelectEvent1 { m_FlagArray = new[] { Flag.異界に迷い込んだ, Flag.駅改札を開けるボタンを押した }, m_EventArray = new FlagEventBase[2] };
                SerializedFields.Set(choice, "m_TextAssets", new[] { new TextAsset("Leave it\r\nPress the button") });
                var scene = Controller<GameEventController>("Button", choice);
                // A 20 m zone (squared 400) around the origin, which the player's start point
                // falls in.
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            Engine.Step(2);
            Assert.Contains("Press the button", TestPaths.Screen());

            // DOWN moves from the first option to the second before confirming.
            Press("UI/DOWN");
            Press("UI/DECISION_GAMEPAD", 3);

            // The menu is gone and only the flag matching the second line is set.
            Assert.DoesNotContain("Press the button", TestPaths.Screen());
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
                // SerializedFields.Set returns its target, so a 300-frame clip is built and
                // assigned in one expression.
                SerializedFields.Set(movie, "m_VideoClip", SerializedFields.Set(new VideoClip(), "m_FrameCount", 300UL));
                // Event mode, movie, flag, game mode: the flag and the return to game mode only
                // happen once the movie ends.
                var scene = Controller<GameEventController>("Cutscene", new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント }, movie,
                    Sets(Flag.異界に迷い込んだ), new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.ゲーム });
                // Without m_Skippable the skip input would not apply to this scene.
                scene.m_Skippable = true;
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            // Read after the build, from the movie screen made in the boot managers.
            video = (VideoPlayer)SerializedFields.Get(MovieManager.instance, "m_VideoPlayer");
            paused = (GameObject)SerializedFields.Get(MovieManager.instance, "m_PauseText");
            Engine.Step(20);
            Assert.True(video.isPlaying);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);

            // While paused the frame must stay put across 20 steps, and the pause text is shown.
            Press("Event/Pause");
            long frame = video.frame;
            Engine.Step(20);
            Assert.Equal(frame, video.frame);
            Assert.True(paused.activeSelf);
            Press("Event/Skip");
            // Skip while paused leaves the video stopped on the same frame.
            Assert.True(video.isPlaying is false && video.frame == frame, "skip is ignored while paused");

            // Unpausing first lets the skip end the movie, after which the rest of the list runs:
            // flag set, back to game mode.
            Press("Event/Pause");
            Press("Event/Skip", 5);
            Assert.False(video.isPlaying);
            Assert.True(Has(Flag.異界に迷い込んだ));
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }
            [Fact]
        public void FadeOutDarkensTheScreenBehindWhichTheBackgroundOpensAndFadeInClearsIt()
        {
            Image fade = null;
            BuildScene(() =>
            {
                // Starts disabled; the fade-out is what enables it.
                fade = Ui<Image>("Fade");
                fade.enabled = false;
                // m_Action 0 is the action that shows the background, as the asserts below check.
                var open = SerializedFields.Set(new GameEventController.BackgroundDisplayEvent(), "m_Action", 0);
                // Fade out, show background, fade in, each fade at speed 2.
                var scene = Controller<GameEventController>("Scene", new GameEventController.FadeOutEvent { m_Image = fade, m_Speed = 2f }, open,
                    new GameEventController.FadeInEvent { m_Image = fade, m_Speed = 2f });
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            GameObject background = (GameObject)SerializedFields.Get(BackgroundController.instance, "m_Background");

            // Half a second of a two-per-second fade: half dark, the background not yet open.
            Engine.Step(12);
            Assert.True(fade.enabled);
            Assert.InRange(fade.color.a, 0.35f, 0.65f);
            Assert.False(background.activeSelf);

            // Once opaque the screen stays dark until the background opens.
            int frames = 0;
            // Steps one frame at a time, up to 16, until the background shows, counting the
            // frames; the fade image stays enabled throughout.
            for (; frames < 16 && !background.activeSelf; frames++) Engine.Step(1);
            Assert.True(fade.enabled);

            // Tops up to 16 frames in all, wherever the loop stopped: opened after 5 frames means
            // 11 more.
            Engine.Step(16 - frames);
            Assert.True(background.activeSelf);
            // The fade-in has only started, so the screen is still at least half dark.
            Assert.InRange(fade.color.a, 0.5f, 1f);
            Engine.Step(30);
            // Thirty more steps finish the fade-in and disable the image; the background stays
            // open.
            Assert.False(fade.enabled);
            Assert.True(background.activeSelf);
            Assert.Empty(Engine.Errors);
        }
        [Fact]
        public void SkippingAfterTheKeyWasTakenLeavesOneKeyAndTheAchievement()
        {
            KeyItemObject key = null;
            BuildScene(() =>
            {
                // A pickup with no flag events of its own; the key get event takes it.
                key = Add<KeyItemObject>("Key", ("m_ItemName", ItemName.交番1F備品保管室の鍵), ("m_Flag", Flag.交番1F備品保管室の鍵を入手した), ("m_Events", new FlagEventBase[0]));
                var movie = SerializedFields.Set(new GameEventController.MovieEvent(), "m_VideoClip", SerializedFields.Set(new VideoClip(), "m_FrameCount", 300UL));
                // Key taken and achievement released before the movie, so a skip comes after both
                // have already run.
                var scene = Controller<GameEventController>("Cutscene", new GameEventController.KeyItemGetEvent { m_Key = key },
                    SerializedFields.Set(new GameEventController.ReleaseAchievement(), "m_AchievementArray", new[] { Achievement.番人達との邂逅 }), movie);
                scene.m_Skippable = true;
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            // After 20 steps the key object is gone and the achievement released, while the movie
            // plays.
            Engine.Step(20);
            Assert.False(key.gameObject.activeSelf);
            Assert.True(BitCalculator.FlagCheck(Achievement.番人達との邂逅));

            Press("Event/Skip", 5);

            // Exactly one key is held after the skip, so the skip did not grant the key a second
            // time.
            Assert.Equal(1, GManager.instance.m_GameData.m_ItemsInPossession.Count(i => i.m_ItemName == ItemName.交番1F備品保管室の鍵));
            Assert.False(key.gameObject.activeSelf);
            Assert.True(Has(Flag.交番1F備品保管室の鍵を入手した));
            Assert.True(BitCalculator.FlagCheck(Achievement.番人達との邂逅));
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void CutsceneGlidesTheCameraToAWomanWhoPlaysMusicShowsAnImageAndAMessageAndWaitsForTheGame()
        {
            GameObject eventCam = null;
            Transform camSpot = null, womanSpot = null;
            NavMeshAgent woman = null;
            Animator animator = null;
            AudioSource bgm = null, door = null;
            // Sixty-second clips, so both are still playing when the asserts come.
            AudioClip theme = SerializedFields.Set(new AudioClip(), "m_Length", 60f), knock = SerializedFields.Set(new AudioClip(), "m_Length", 60f);
            Image picture = null;
            Sprite letter = new Sprite();
            TextMeshProUGUI guide = null;
            BuildScene(() =>
            {
                eventCam = new GameObject("EventCamera");
                camSpot = new GameObject("CamSpot").transform;
                // The event camera starts at the origin, so it glides 4 m along x to this spot.
                camSpot.position = new Vector3(4f, 2f, 0f);
                woman = Ui<NavMeshAgent>("Woman");
                animator = woman.gameObject.AddComponent<Animator>();
                womanSpot = new GameObject("WomanSpot").transform;
                womanSpot.position = new Vector3(0f, 0f, 2f);
                // The woman must end up facing +x.
                womanSpot.forward = Vector3.right;
                door = Ui<AudioSource>("Door");
                picture = Ui<Image>("Picture");
                // Hidden until the image event shows it.
                picture.enabled = false;
                // Runs in order. The camera glides by lerp, the woman's move holds the scene until
                // she arrives, the bow is played to its end and then Sit is set, and WaitForMode
                // holds the flag change until game mode returns.
                var scene = Controller<GameEventController>("Cutscene", new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント },
                    new GameEventController.CameraMoveEvent { m_Cam = eventCam.transform, m_TargetPos = camSpot, m_UseLerp = true },
                    new GameEventController.CharacterMoveEvent { m_Agent = woman, m_TargetPos = womanSpot, m_WaitForReach = true },
                    new GameEventController.CameraFocusEvent { m_Cam = eventCam, m_TargetObj = woman.gameObject },
                    new GameEventController.AnimationEvent_Play { m_Animator = animator, m_AnimName = "Bow", m_WaitForAnimEnd = true },
                    new GameEventController.AnimationEvent_SetBool { m_Animator = animator, m_AnimName = "Bow", m_ParameterName = "Sit", m_Bool = true },
                    SerializedFields.Set(SerializedFields.Set(new GameEventController.BgmEvent(), "m_Clip", theme), "m_Pitch", 0.8f),
                    new GameEventController.SeEvent { m_AudioSource = door, m_AudioClip = knock },
                    SerializedFields.Set(SerializedFields.Set(new GameEventController.ImageEvent(), "m_Image", picture), "m_Sprite", letter),
                    SerializedFields.Set(new GameEventController.GameMessageEvent(), "m_Message", GameMessage.施錠),
                    SerializedFields.Set(new GameEventController.OperationEvent(), "m_Guide", OperationGuide.オープニング),
                    SerializedFields.Set(new GameEventController.WaitForMode(), "m_Mode", ModeManager.Mode.ゲーム),
                    Sets(Flag.異界に迷い込んだ));
                Add<GameEventTriggerByDistance>("Zone", ("m_Controller", scene), ("m_Character", m_Player), ("m_SqrDist", 400));
            });
            // Sound and guide components are read after the build from their managers.
            bgm = (AudioSource)SerializedFields.Get(SoundManager.instance, "m_AudioSource_Bgm");
            guide = (TextMeshProUGUI)SerializedFields.Get(OperationGuideManager.instance, "m_Text_OperationGuide");

            // Half a second into the camera's one-second glide: halfway to its spot.
            Engine.Step(30);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);
            // Halfway from x 0 to x 4 is 2; the range allows 1 to 3.
            Assert.InRange(eventCam.transform.position.x, 1f, 3f);

            // The woman walks to her spot, the camera looks at her and follows her; she bows for a second.
            Engine.Step(200);
            Assert.True(Vector3.Distance(woman.transform.position, womanSpot.position) < 1f);
            // The message includes the camera's position, so a miss reports where the camera ended
            // up.
            Assert.True(Vector3.Distance(eventCam.transform.position, new Vector3(4f, 2f, 0f)) < 1f, eventCam.transform.position.ToString());
            // A dot product above 0.9 between the camera's forward and the direction to the woman
            // means the camera is looking at her.
            Assert.True(Vector3.Dot(eventCam.transform.forward, (woman.transform.position - eventCam.transform.position).normalized) > 0.9f);
            // The focus event parents the camera to her, which is how it follows her.
            Assert.Same(woman.transform, eventCam.transform.parent);
            Assert.Equal(Animator.StringToHash("Bow"), animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.True(animator.GetBool("Sit"));
            Assert.True(bgm.isPlaying);
            Assert.Same(theme, bgm.clip);
            Assert.Equal(0.8f, bgm.pitch);
            Assert.True(door.isPlaying);
            Assert.True(picture.enabled);
            Assert.Same(letter, picture.sprite);
            Assert.True(m_Message.enabled);
            // This GameMessage value is shown as this text.
            Assert.Equal("It is locked.", m_Message.text);
            Assert.True(guide.enabled);
            Assert.NotEqual("", guide.text);

            // The scene holds until the game gives control back.
            Assert.False(Has(Flag.異界に迷い込んだ));
            // Returning to game mode releases WaitForMode, so the flag is set within 3 steps.
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(3);
            Assert.True(Has(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SavePointSceneSetsThePlayerAtTheDeskShowsItAndSavesThatPositionIntoTheChosenSlot()
        {
            // No BuildScene here: the objects are made directly in the started game.
            TestPaths.StartTrialGame();
            Transform player = PlayerManager.instance.transform;
            GameObject eye = Camera.main.gameObject;
            var desk = new GameObject("Desk").transform;
            // Three metres along x and one along z from the player, facing -x.
            desk.position = player.position + new Vector3(3f, 0f, 1f);
            desk.forward = Vector3.left;
            var deskCamera = new GameObject("DeskCamera");
            // Inactive until the camera switch turns it on and the main camera off.
            deskCamera.SetActive(false);
            // Empty required and rejected flag lists, so nothing stops the scene. The save writes
            // arrival point 2, and the cameras and mode are switched back after saving.
            var savePoint = Add<GameEventController>("SavePoint", ("m_GameEventList", new List<GameEventController.GameEvent> {
                    new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント },
                    new GameEventController.PlayerMove { m_PlayerFinalPos = desk },
                    new GameEventController.CameraSwitchEvent { m_Cam1 = eye, m_Cam2 = deskCamera },
                    SerializedFields.Set(new GameEventController.SaveEvent(), "m_InitPosIndex", 2),
                    new GameEventController.CameraSwitchEvent { m_Cam1 = deskCamera, m_Cam2 = eye },
                    new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.ゲーム } }),
                ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));

            savePoint.StartCoroutine(savePoint.Execute());
            Engine.Step(20);
            // The player move puts the player exactly on the desk and turns him to face its
            // forward.
            Assert.Equal(desk.position, player.position);
            Assert.True(Vector3.Dot(Vector3.left, player.forward) > 0.999f);
            Assert.False(eye.activeSelf);
            Assert.True(deskCamera.activeSelf);
            Assert.Contains("Save", TestPaths.Screen());

            // Moves down, confirms twice with waits between, then cancels out of the save menu;
            // the slot chosen here is the one loaded below as 1.
            TestPaths.Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 20", "UI/DECISION_GAMEPAD gamepad", "wait 20", "UI/CANCEL gamepad", "wait 10");
            Assert.DoesNotContain("Save", TestPaths.Screen());
            Assert.True(eye.activeSelf);
            Assert.False(deskCamera.activeSelf);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);

            // Clears the arrival point so that only the load can bring back the 2.
            GManager.instance.m_GameData.m_CurPosNum = 0;
            Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, 1));
            Assert.Equal(2, GManager.instance.m_GameData.m_CurPosNum);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ElevatorTakesThePlayerToTheChosenFloorAndAScriptedSceneThereBringsHimBackAtOnce()
        {
            TestPaths.StartTrialGame();
            GameEventController elevator = null;
            Engine.Build(() =>
            {
                // Each option names a scene and an arrival point in it, in the order of the text
                // lines.
                var floors = new GameEventController.SelectEvent3();
                SerializedFields.Set(floors, "m_Data", new[] {
                    new GameEventController.SelectEvent3.Data { m_Scene = SceneName.法律事務所1_体験版, m_InitPosNum = 1 },
                    new GameEventController.SelectEvent3.Data { m_Scene = SceneName.市街地, m_InitPosNum = 5 } });
                SerializedFields.Set(floors, "m_TextAssets", new[] { new TextAsset("Office\r\nTown") });
                elevator = Add<GameEventController>("Elevator", ("m_GameEventList", new List<GameEventController.GameEvent> {
                        new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント }, floors }),
                    ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));
            });
            // One step so the built controller starts before Execute runs.
            Engine.Step();
            elevator.StartCoroutine(elevator.Execute());
            // Down selects the second option, Town. The first confirm picks it and the second
            // confirm, 100 steps later, goes on; 150 steps let the load finish.
            TestPaths.Run("wait 5", "UI/DOWN gamepad", "wait 2", "UI/DECISION_GAMEPAD gamepad", "wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 150");
            Assert.Equal("Town", Engine.ActiveSceneName);
            // The player stands at arrival point 5 of the town scene.
            Assert.Equal(new Vector3(-2f, 0.9f, 4f), PlayerManager.instance.transform.position);

            GameEventController back = null;
            // m_NoWait loads the scene without waiting, as the test name says.
            Engine.Build(() => back = Add<GameEventController>("Back", ("m_GameEventList", new List<GameEventController.GameEvent> {
                    new GameEventController.LoadScene { m_SceneName = SceneName.法律事務所1_体験版, m_InitPos = 2, m_NoWait = true } }),
                ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0])));
            back.StartCoroutine(back.Execute());
            TestPaths.Run("wait 250");
            // The engine reports the scene under this name, not under the enum's name.
            Assert.Equal("LawFirm1_Trial", Engine.ActiveSceneName);
            Assert.Equal(new Vector3(2f, 0.9f, -4f), PlayerManager.instance.transform.position);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DrawerWithoutTheKeyIsLockedAndCanBeTurnedInHandWithTheKeyItOpens()
        {
            GameEventController drawer = null;
            GameObject lid = null;
            Transform box = null;
            BuildScene(() =>
            {
                box = new GameObject("Drawer").transform;
                lid = new GameObject("Lid");
                // Lets the player turn the box in hand.
                var look = Controller<GameEventController>("Look", SerializedFields.Set(new GameEventController.ObjectViewer(), "m_Target", box));
                // An ObjectSet flag event with m_Type 1, which takes the lid off once the flag is
                // set, as the last assert checks.
                var open = Controller<GameEventController>("Open", new GameEventController.FlagEvent { m_Events = new FlagEventBase[] {
                    Add<FlagEvent_ObjectSet>("LidOff", ("m_Flag", Flag.交番1F備品保管室の鍵を入手した), ("m_Obj", lid), ("m_Type", 1)) } });
                // The possession check sets or clears the flag and shows the message when the key
                // is missing; NextEvent then runs the open scene if the flag is set, or the look
                // scene if not.
                drawer = Controller<GameEventController>("Drawer",
                    new GameEventController.FlagSwitchByItemPossession { m_ItemName = ItemName.交番1F備品保管室の鍵, m_Flag = Flag.交番1F備品保管室の鍵を入手した, m_Message = GameMessage.施錠 },
                    SerializedFields.Set(SerializedFields.Set(SerializedFields.Set(new GameEventController.NextEvent(), "m_Flag", Flag.交番1F備品保管室の鍵を入手した),
                        "m_GameEventController_Flag_No", look), "m_GameEventController_Flag_Yes", open));
            });

            // No key (the flag left set from a key since given away): the flag goes off, the message says so, and
            // the drawer is turned in hand and put back on cancel.
            BitCalculator.FlagChange(Flag.交番1F備品保管室の鍵を入手した);
            // The flag was set just above while no key is held, so the check must clear it.
            drawer.StartCoroutine(drawer.Execute());
            Engine.Step(3);
            Assert.Equal("It is locked.", m_Message.text);
            Assert.False(Has(Flag.交番1F備品保管室の鍵を入手した));
            // Holding RIGHT for 25 steps turns the box by 30 to 70 degrees.
            InputSystem.Press("UI/RIGHT", Gamepad.current);
            Engine.Step(25);
            InputSystem.Release("UI/RIGHT", Gamepad.current);
            Assert.InRange(Quaternion.Angle(Quaternion.identity, box.rotation), 30f, 70f);
            Press("UI/CANCEL");
            // Cancel puts the box back, to within two decimal places of no rotation, and the lid
            // stays on.
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, box.rotation), 2);
            Assert.True(lid.activeSelf);

            // With the key: the flag is set and the lid comes off.
            Assert.True(ItemGetHelper.ItemGet(ItemName.交番1F備品保管室の鍵, 1, out _));
            drawer.StartCoroutine(drawer.Execute());
            Engine.Step(5);
            Assert.True(Has(Flag.交番1F備品保管室の鍵を入手した));
            Assert.False(lid.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ChoosingToHurryStartsTheSceneThatCutsTheRunningOneShort()
        {
            GameEventController ambience = null, talk = null;
            BuildScene(() =>
            {
                // Would set its flag only after m_WaitTime 30.
                ambience = Controller<GameEventController>("Ambience", new GameEventController.WaitEvent { m_WaitTime = 30 }, Sets(Flag.駅前にて敵と初めて会敵した));
                var wait = Controller<GameEventController>("Wait", Sets(Flag.異界に迷い込んだ));
                // The hurry option cuts the ambience scene short through ForceSkipEvent.
                var hurry = Controller<GameEventController>("Hurry", new GameEventController.ForceSkipEvent { m_TargetArray = new[] { ambience } });
                var choice = new GameEventController.SelectEvent2();
                SerializedFields.Set(choice, "m_TextAssets", new[] { new TextAsset("Wait\r\nHurry") });
                // One controller per option, in the order of the text lines.
                SerializedFields.Set(choice, "m_ControllerArray", new[] { wait, hurry });
                talk = Controller<GameEventController>("Talk", choice);
            });
            // Both scenes run at once, so the ambience is mid-wait when the choice is made.
            ambience.StartCoroutine(ambience.Execute());
            talk.StartCoroutine(talk.Execute());
            Engine.Step(2);
            Assert.Contains("Hurry", TestPaths.Screen());

            Press("UI/DOWN");
            Press("UI/DECISION_GAMEPAD", 5);

            Assert.DoesNotContain("Hurry", TestPaths.Screen());
            // The Wait branch did not run.
            Assert.False(Has(Flag.異界に迷い込んだ));
            // The ambience flag is already set, long before its 30 wait, so the force skip ran the
            // rest of that scene.
            Assert.True(Has(Flag.駅前にて敵と初めて会敵した));
            // A hundred more steps let the cut scene wind down before errors are checked.
            Engine.Step(100);
            Assert.Empty(Engine.Errors);
        }
}
}
