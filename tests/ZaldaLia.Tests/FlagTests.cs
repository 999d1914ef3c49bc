/*
 * Checks that flag-driven scene components put objects into the right state, both when a scene
 * starts with flags already saved and when a FlagChange fires its events during play. Every scene
 * is built through Scene, which keeps the managers, and with them the flags already set, alive
 * across rebuilds. Flags are raised with BitCalculator.FlagChange or FlagChange.Execute and read
 * back with BitCalculator.FlagCheck. Time moves only through Engine.Step, at fifty frames a second
 * as the timed assertions show. Each test ends by requiring Engine.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 24: flags and the scene objects that follow them.</summary>
    public class FlagTests : GameTest
    {
        /// <summary>
        /// Managers are created only when GManager.instance is null, so a rebuild reuses them and
        /// keeps the flags set so far, which the saved-flag and random-setting tests depend on.
        /// </summary>
        static void Scene(System.Action build)
        {
            Engine.Build(() =>
            {
                if (GManager.instance == null) Managers();
                build();
            });
            // The game mode is set before stepping, and two frames pass so the components have
            // started before the caller asserts.
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);
        }

        [Fact]
        public void SceneStartShowsTheStateTheSavedFlagsLeft()
        {
            // These locals are assigned inside the build callback, so they are declared here and
            // read only after Scene returns.
            GameObject key = null;
            Collider shutter = null;
            Animator gate = null;
            MeshRenderer lamp = null;
            Transform cart = null, valve = null;
            ParticleSystem steam = null;
            Rigidbody debris = null;
            AudioSource alarm = null;
            FurnitureLocked locker = null;
            Material sky = new Material((Shader)null), lit = new Material((Shader)null);
            AudioClip siren = new AudioClip();
            // An empty first scene creates the managers; the two flags are set after it, so the
            // next build starts with them already on, as if loaded from a save.
            Scene(() => { });
            const Flag done = Flag.駅改札を開けるボタンを押した;
            BitCalculator.FlagChange(done);
            BitCalculator.FlagChange(Flag.交番1F備品保管室の鍵を入手した);

            // Every component here watches a flag that is already set, so each must show its end
            // state at Start without waiting for a change.
            Scene(() =>
            {
                key = new GameObject("Key");
                shutter = Ui<Collider>("Shutter");
                // The assertions expect m_Type 1 to hide the key and m_Mode 1 to disable the
                // shutter's collider.
                Add<FlagEvent_ObjectSet>("KeyTaken", ("m_Flag", Flag.交番1F備品保管室の鍵を入手した), ("m_Obj", key), ("m_Type", 1));
                Add<FlagEvent_Collider>("ShutterOpen", ("m_Flag", done), ("m_Collider", shutter), ("m_Mode", 1));
                Add<FlagEvent_Animation>("GateOpen", ("m_Flag", done), ("m_Anim", gate = Ui<Animator>("Gate")), ("m_StateName", "Open"));
                Add<FlagEvent_MaterialChange>("LampLit", ("m_Flag", done), ("m_MeshRenderer", lamp = Ui<MeshRenderer>("Lamp")), ("m_Materials", new[] { lit }));
                Add<FlagEvent_ObjectMovement>("CartMoved", ("m_Flag", done), ("m_TargetObj", cart = new GameObject("Cart").transform), ("m_TargetPosition", new Vector3(0f, 0f, 3f)));
                Add<FlagEvent_ObjectRotation>("ValveTurned", ("m_Flag", done), ("m_Array", new[] { new FlagEvent_ObjectRotation.ObjAndRot {
                    m_Target = valve = new GameObject("Valve").transform, m_Angle = 90, m_Axis = FlagEvent_ObjectRotation.ObjAndRot.Axis.Y軸 } }));
                Add<FlagEvent_ParticleSystem>("Steam", ("m_Flag", done), ("m_ParticleSystem", steam = Ui<ParticleSystem>("Steam")));
                // Because the flag was already set at start, the test expects the listed pieces to
                // be deactivated rather than launched.
                Add<FlagEvent_Rigidbody>("WallBroken", ("m_Flag", done), ("m_RbArray", new[] { debris = Ui<Rigidbody>("Debris") }));
                Add<FlagEvent_SE>("Alarm", ("m_Flag", done), ("m_AudioSource", alarm = Ui<AudioSource>("Alarm")), ("m_AudioClip", siren), ("m_Loop", true));
                // The skybox events act on the material held by this SkyboxController, which is
                // why it is added in the same build.
                Add<SkyboxController>("Sky", ("m_Skybox", sky));
                Add<FlagEvent_SkyboxTint>("RedSky", ("m_Flag", done), ("m_TargetColor", Color.red), ("m_Speed", 0.1f));
                Add<FlagEvent_SkyboxRotationSpeed>("FastSky", ("m_Flag", done), ("m_Speed", 50f));
                Add<FlagEvent_SkyboxReverseRotation>("BackSky", ("m_Flag", done), ("m_Reverse", true));
                Add<FlagEvent_Unlock>("LockerOpen", ("m_Flag", done), ("m_Locked", locker = Ui<FurnitureLocked>("Locker")));
            });

            Assert.False(key.activeSelf);
            Assert.False(shutter.enabled);
            Assert.Equal(Animator.StringToHash("Open"), gate.GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.Same(lit, lamp.sharedMaterial);
            Assert.Equal(new Vector3(0f, 0f, 3f), cart.position);
            Assert.Equal(90f, valve.eulerAngles.y, 1);
            Assert.True(steam.isPlaying);
            Assert.False(debris.gameObject.activeSelf);
            // With m_Loop true the assigned clip itself is on the source and playing, unlike the
            // one-shot case below where clip stays null.
            Assert.True(alarm.isPlaying && alarm.clip == siren);
            // The sky is red at once and turns 50 degrees a second the other way (one frame after Start).
            Assert.Equal(Color.red, sky.GetColor("_Tint"));
            // Worked case: five frames at fifty a second is 0.1 s, and 50 degrees a second in
            // reverse is a 5 degree drop; Mathf.Repeat wraps the expected value into 0 to 360, so
            // a start of 2 expects 357.
            float before = sky.GetFloat("_Rotation");
            Engine.Step(5);
            Assert.Equal(Mathf.Repeat(before - 5f, 360f), sky.GetFloat("_Rotation"), 1);
            // Opened without the unlocking sound's message.
            Assert.True(locker.m_Unlocked);
            // The message text is read through SerializedFields; a null text counts as empty, so
            // this fails only if a message was written.
            Assert.Equal("", ((TMPro.TextMeshProUGUI)SerializedFields.Get(GameMessageManager.instance, "m_Text_Message")).text ?? "");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimeCountArmedByAFlagChangeFiresItsEventsOnceItsSecondsHavePassed()
        {
            GameObject smoke = null;
            FlagChange alarm = null;
            Scene(() =>
            {
                smoke = new GameObject("Smoke");
                smoke.SetActive(false);
                var show = Add<FlagEvent_ObjectSet>("Show", ("m_Flag", Flag.駅前にて敵と初めて会敵した), ("m_Obj", smoke));
                // The timer starts disabled so it cannot count by itself; being listed in the
                // FlagChange's events is what arms it.
                var timer = Add<FlagEvent_TimeCount>("Timer", ("m_TargetTime", 2), ("m_Events", new FlagEventBase[] { show }));
                timer.enabled = false;
                alarm = Add<FlagChange>("Alarm", ("m_TargetFlag", Flag.駅前にて敵と初めて会敵した), ("m_Events", new FlagEventBase[] { timer }));
            });
            // Three seconds with the flag unset show that the disabled timer never fires on its
            // own.
            Engine.Step(150);
            Assert.False(smoke.activeSelf);

            // m_TargetTime 2 is 100 frames: after 90 the smoke is still hidden, and after 110 it
            // must be shown.
            alarm.Execute();
            Engine.Step(90);
            Assert.False(smoke.activeSelf);
            Engine.Step(20);
            Assert.True(smoke.activeSelf);
            Assert.True(BitCalculator.FlagCheck(Flag.駅前にて敵と初めて会敵した));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RandomSettingPicksOneFlagOnceAndKeepsItOnLaterScenes()
        {
            Flag[] places = { Flag.交番1F備品保管室の鍵が北側宿直室に設置された, Flag.交番1F備品保管室の鍵が南側宿直室に設置された };
            // Exactly one of the two flags must be set; Single throws if none or both are.
            Scene(() => Add<RandomFlagSetting>("KeyPlace", ("m_FlagArray", places)));
            Flag chosen = places.Single(BitCalculator.FlagCheck);

            // A setting that drew again on each build would almost surely set the other flag
            // within five rebuilds.
            for (int i = 0; i < 5; i++) Scene(() => Add<RandomFlagSetting>("KeyPlace", ("m_FlagArray", places)));

            Assert.Equal(chosen, places.Single(BitCalculator.FlagCheck));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ConsumingTheLastOfAnItemEmptiesItsSlot()
        {
            FlagChange use = null;
            Scene(() =>
            {
                // m_Num 2 matches the two rounds placed in slot 0, so the slot is used up exactly.
                var consume = Add<FlagEvent_ItemConsume>("UseFuses", ("m_ItemName", ItemName.ハンドガンの弾), ("m_Num", 2));
                use = Add<FlagChange>("Use", ("m_TargetFlag", Flag.駅改札を開けるボタンを押した), ("m_Events", new FlagEventBase[] { consume }));
            });
            // The slot is filled after the build, writing directly into the possessed-items array.
            GManager.instance.m_GameData.m_ItemsInPossession[0] = new ItemVariableData(ItemName.ハンドガンの弾, 2);

            use.Execute();

            // An emptied slot goes back to ItemName.未登録 instead of keeping its name with a count
            // of zero.
            Assert.Equal(ItemName.未登録, GManager.instance.m_GameData.m_ItemsInPossession[0].m_ItemName);
            Assert.Empty(Engine.Errors);
        }
    

        [Fact]
        public void FlagChangeMovesTurnsAndTintsGraduallyLaunchesThePiecesAndPlaysTheSoundOnce()
        {
            FlagChange blast = null;
            Transform cart = null, lid = null, valve = null;
            Rigidbody debris = null;
            AudioSource wall = null;
            Material sky = new Material((Shader)null);
            Scene(() =>
            {
                const Flag f = Flag.駅改札を開けるボタンを押した;
                var blower = new GameObject("Blower").transform;
                // Turned 90 degrees about Y, the blower's forward axis points along +x, so the
                // debris launched with m_Power 5 is expected to move at 5 along x.
                blower.rotation = Quaternion.Euler(0f, 90f, 0f);
                // All six events share one flag; the debris is made kinematic first, and the test
                // still expects it launched.
                FlagEventBase[] events =
                {
                    Add<FlagEvent_ObjectMovement>("CartRolls", ("m_Flag", f), ("m_TargetObj", cart = new GameObject("Cart").transform), ("m_TargetPosition", new Vector3(0f, 0f, 4f)), ("m_Speed", 2f)),
                    Add<FlagEvent_ObjectMovement>("LidSlides", ("m_Flag", f), ("m_TargetObj", lid = new GameObject("Lid").transform), ("m_TargetPosition", new Vector3(0f, 1f, 0f)), ("m_Local", true), ("m_Speed", 2f)),
                    Add<FlagEvent_ObjectRotation>("ValveTurns", ("m_Flag", f), ("m_Array", new[] { new FlagEvent_ObjectRotation.ObjAndRot {
                        m_Target = valve = new GameObject("Valve").transform, m_Angle = 90, m_Axis = FlagEvent_ObjectRotation.ObjAndRot.Axis.Y軸 } })),
                    Add<FlagEvent_Rigidbody>("WallBreaks", ("m_Flag", f), ("m_RbArray", new[] { debris = SerializedFields.Set(Ui<Rigidbody>("Debris"), "m_IsKinematic", true) }),
                        ("m_Power", 5), ("m_DirectionObj", blower)),
                    Add<FlagEvent_SE>("Crash", ("m_Flag", f), ("m_AudioSource", wall = Ui<AudioSource>("Wall")), ("m_AudioClip", new AudioClip())),
                    Add<FlagEvent_SkyboxTint>("RedSky", ("m_Flag", f), ("m_TargetColor", Color.red), ("m_Speed", 1f)),
                };
                Add<SkyboxController>("Sky", ("m_Skybox", sky));
                blast = Add<FlagChange>("Blast", ("m_TargetFlag", f), ("m_Events", events));
            });
            // The tint starts black so that, partway through, the red channel lies strictly
            // between its start and end values.
            sky.SetColor("_Tint", Color.black);

            // Velocity and sound are checked with no frame stepped, so both must happen inside
            // Execute.
            blast.Execute();
            Assert.Equal(5f, debris.velocity.x, 2);
            // The clip staying off the source is how the test tells a one-shot from a loop.
            Assert.True(wall.isPlaying && wall.clip == null, "a one-shot, not a loop");
            // After 13 frames (0.26 s) every gradual change must be partway; after 40 more each
            // must sit exactly on its target.
            Engine.Step(13);
            Assert.InRange(cart.position.z, 1.5f, 2.5f);
            Assert.InRange(valve.eulerAngles.y, 10f, 80f);
            Assert.InRange(sky.GetColor("_Tint").r, 0.1f, 0.9f);

            Engine.Step(40);
            Assert.Equal(new Vector3(0f, 0f, 4f), cart.position);
            Assert.Equal(new Vector3(0f, 1f, 0f), lid.localPosition);
            Assert.Equal(90f, valve.eulerAngles.y, 1);
            Assert.Equal(Color.red, sky.GetColor("_Tint"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void UsingTheKeyLocksTheLockerDropsTheSpentKeyAndStartsTheScene()
        {
            FlagChange open = null;
            FurnitureLocked locker = null;
            Scene(() =>
            {
                // The event managers must exist before GameEventController can run its scene.
                EventTests.EventManagers();
                var scene = Add<GameEventController>("Scene", ("m_GameEventList", new System.Collections.Generic.List<GameEventController.GameEvent> {
                    new GameEventController.FlagChangeEvent { m_Changes = new[] { Add<FlagChange>("Seen", ("m_TargetFlag", Flag.異界に迷い込んだ)) } } }));
                locker = Ui<FurnitureLocked>("Locker");
                // The locker starts unlocked so that locking it can be seen.
                locker.m_Unlocked = true;
                SerializedFields.Set(locker.gameObject.AddComponent<MeshCollider>(), "m_Size", new Vector3(1f, 2f, 0.1f));
                var door = locker.gameObject.AddComponent<Rotation180DegreesDoorController>();
                FlagEventBase[] events =
                {
                    Add<FlagEvent_Lock>("LockerShut", ("m_Furniture", door), ("m_Locked", locker)),
                    Add<FlagEvent_KeyItemConsumuption>("KeySpent", ("m_ItemName", ItemName.交番1F備品保管室の鍵)),
                    Add<FlagEvent_GameEventTrigger>("Cutscene", ("m_Controller", scene)),
                };
                // One Execute must lock the locker through the door, take the key from slot 2, and
                // start the controller, whose FlagChangeEvent then sets its own flag.
                open = Add<FlagChange>("Open", ("m_TargetFlag", Flag.交番1F備品保管室の鍵を開けた), ("m_Events", events));
            });
            GManager.instance.m_GameData.m_ItemsInPossession[2] = new ItemVariableData(ItemName.交番1F備品保管室の鍵, 1);

            open.Execute();
            // Three frames give the game event controller time to reach its flag change.
            Engine.Step(3);

            Assert.False(locker.m_Unlocked);
            Assert.Equal(ItemName.未登録, GManager.instance.m_GameData.m_ItemsInPossession[2].m_ItemName);
            Assert.True(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RandomSpotAndPasswordAreChosenOnceAndTheClueShowsThePassword()
        {
            Flag[] spots = { Flag.交番1F備品保管室の鍵が北側宿直室に設置された, Flag.交番1F備品保管室の鍵が南側宿直室に設置された };
            Flag[] codes = { Flag.駅前にて敵と初めて会敵した, Flag.駅トイレにて傘を入手した };
            Material[] clues = { new Material((Shader)null), new Material((Shader)null) };
            UnityEngine.Animations.ParentConstraint key = null;
            MeshRenderer note = null;
            PasswordRandomSetting password = null;
            // Each call rebuilds the scene; after the first, both settings must reuse what they
            // chose, read back from the saved flags.
            void Build() => Scene(() =>
            {
                key = Ui<UnityEngine.Animations.ParentConstraint>("Key");
                // Two empty sources stand for the two spots; the chosen spot is the source whose
                // weight is 1.
                key.SetSources(new System.Collections.Generic.List<UnityEngine.Animations.ConstraintSource> { default, default });
                Add<ObjectRandomSetting>("KeySpot", ("m_TargetObj", key.transform), ("m_DataArray", spots.Select(f => new ObjectRandomSetting.Data { m_Flag = f }).ToArray()));
                password = Add<PasswordRandomSetting>("Code", ("m_DataArray", codes.Select((f, i) => new PasswordRandomSetting.Data { m_Flag = f, m_Password = "11" + i, m_Mat = clues[i] }).ToArray()),
                    ("m_MeshRendererArray", new[] { note = Ui<MeshRenderer>("Note") }));
            });
            float[] Weights()
            {
                var sources = new System.Collections.Generic.List<UnityEngine.Animations.ConstraintSource>();
                key.GetSources(sources);
                return sources.Select(s => s.weight).ToArray();
            }

            // A run where both settings draw their second entry, so a setting stuck on the first is caught.
            UnityEngine.Random.InitState(4);
            Build();
            Assert.True(BitCalculator.FlagCheck(spots[1]) && BitCalculator.FlagCheck(codes[1]) && note.sharedMaterial == clues[1]);
            // The random state moves on between builds, so a setting that drew again would be
            // likely to switch to the first entry.
            for (int i = 0; i < 4; i++) Build();

            Assert.False(BitCalculator.FlagCheck(spots[0]) || BitCalculator.FlagCheck(codes[0]));
            // Weights {0, 1} mean only the second source, the one for spots[1], drives the key.
            Assert.Equal(new[] { 0f, 1f }, Weights());
            // Passwords are "11" followed by the index, so entry 1 gives "111".
            Assert.Equal("111", password.Get());
            Assert.Same(clues[1], note.sharedMaterial);
            Assert.Empty(Engine.Errors);
        }
    }
}
