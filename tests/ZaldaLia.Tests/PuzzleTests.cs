/*
 * Builds each puzzle gimmick inside a scripted scene, plays it with gamepad actions and checks
 * whether its flag ends up set. Build adds the event managers, the gimmick from the given factory
 * and a GameEventController whose list switches to mode イベント, runs the gimmick, then switches back
 * to ゲーム. Examine starts that list as a coroutine, so Closed turning true means the gimmick has
 * handed control back. Most tests examine twice: first they leave or fail the gimmick and check
 * that its flag stays unset, then they solve it. The keypad and warp tests build their own scenes
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Job 25: dials, the clock, the keypad, the ladder and the warp corridor.</summary>
    public class PuzzleTests : GameTest
    {
        /// <summary>
        /// The scene Examine starts; Build fills it, and the keypad test replaces it with its own
        /// list.
        /// </summary>
        GameEventController m_Scene;

        /// <summary>The play area's managers and a scripted scene that hands control to the gimmick and back to the game.</summary>
        T Build<T>(Func<T> gimmick) where T : Gimmick
        {
            T made = null;
            Engine.Build(() =>
            {
                EventTests.EventManagers();
                // The factory runs inside the same build as the managers, so the gimmick is
                // created alongside them.
                made = gimmick();
                m_Scene = Add<GameEventController>("Examine", ("m_GameEventList", new List<GameEventController.GameEvent> {
                    new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント }, new GameEventController.GimmickEvent { m_Gimmick = made },
                    new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.ゲーム } }));
            });
            // Set to ゲーム after the build, so Closed is true until Examine starts the scene.
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            // The player plays on the gamepad.
            InputSystem.Tap("Event/Next", Gamepad.current);
            Engine.Step(2);
            return made;
        }

        /// <summary>The player examines the gimmick: the scene starts and hands it control.</summary>
        void Examine()
        {
            // A new Execute coroutine is started on each call, so a scene that has ended can be
            // examined again; the assert fails early if the first ModeChangeEvent has not taken
            // effect after three frames.
            m_Scene.StartCoroutine(m_Scene.Execute());
            Engine.Step(3);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);
        }

        /// <summary>
        /// True once the scene's final ModeChangeEvent has run, which marks the gimmick handing
        /// control back.
        /// </summary>
        bool Closed => ModeManager.m_CurMode == ModeManager.Mode.ゲーム;

        /// <summary>Holds an action until the condition holds (or the frames run out), then lets go.</summary>
        static void Hold(string action, Func<bool> until, int frames = 1000)
        {
            InputSystem.Press(action, Gamepad.current);
            // The condition is checked before every step, so a condition that already holds steps
            // no frames; callers that need it met assert it afterwards.
            for (int i = 0; i < frames && !until(); i++) Engine.Step();
            // The action is released even when the frames run out, and the three further frames
            // let the release take effect.
            InputSystem.Release(action, Gamepad.current);
            Engine.Step(3);
        }

        /// <summary>
        /// An AudioSource with a fresh clip set on m_Clip, for gimmicks that play a click.
        /// </summary>
        static AudioSource Click() => SerializedFields.Set(Ui<AudioSource>("Click"), "m_Clip", new AudioClip());

        [Fact]
        public void SafeDialOpensOnItsRouteAndCancelClearsTheEntries()
        {
            Transform dial = null, top = null;
            Transform[] numbers = null;
            FlagChange open = null;
            Dial1 safe = Build(() =>
            {
                dial = new GameObject("Dial").transform;
                numbers = Enumerable.Range(0, 10).Select(i =>
                {
                    Transform n = Ui<Transform>("No" + i, dial);
                    // Number i sits at 36° × i around a unit circle in the y–z plane, so ten
                    // numbers fill 360°, and number 0 starts at (0, 1, 0), on the top marker.
                    n.localPosition = new Vector3(0f, Mathf.Cos(i * 36f * Mathf.Deg2Rad), Mathf.Sin(i * 36f * Mathf.Deg2Rad));
                    return n;
                }).ToArray();
                top = new GameObject("Standard").transform;
                top.position = new Vector3(0f, 1f, 0f);
                open = Add<FlagChange>("Open", ("m_TargetFlag", Flag.異界に迷い込んだ));
                return Add<Dial1>("Safe", ("m_Dial", dial), ("m_Standard", top), ("m_Numbers", numbers), ("m_FlagChange", open), ("m_Renderer", Ui<MeshRenderer>("Safe")),
                    ("m_Materials", new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) }), ("m_AudioSource", Click()), ("m_AudioClip", new AudioClip()));
            });
            // The selected number is whichever lies nearest the top marker by squared distance,
            // returned as its index.
            int AtTop() => Array.IndexOf(numbers, numbers.OrderBy(n => (n.position - top.position).sqrMagnitude).First());
            // After holding, the assert checks the dial stopped on the wanted number rather than
            // running out of frames.
            void Turn(string dir, int to) { Hold(dir, () => AtTop() == to); Assert.Equal(to, AtTop()); }

            // A route with one wrong number clears the entries and the dial; cancel then ends the scene unopened.
            Examine();
            Turn("Dial/RightRotation", 5);
            // Left to 3 is off the route, which wants 2 at this point.
            Turn("Dial/LeftRotation", 3);
            Turn("Dial/RightRotation", 3);
            Hold("Dial/LeftRotation", () => AtTop() == 9);
            // The dial stands at 0, not 9, after the full 1000 frames, because the wrong entry
            // cleared the entries and the dial.
            Assert.Equal(0, AtTop());
            Assert.False(Closed);
            Press("Dial/Cancel", 3);
            Assert.True(Closed);
            Assert.Equal(0, AtTop());
            Assert.False(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));

            // The route of a new game: right to 5, left to 2, right to 3, left to 9.
            Examine();
            Turn("Dial/RightRotation", 5);
            Turn("Dial/LeftRotation", 2);
            Turn("Dial/RightRotation", 3);
            Turn("Dial/LeftRotation", 9);
            // The last correct turn ends the scene by itself, with no cancel.
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TurnDialUnlocksWhenReleasedNearZeroAndCancelLeavesItLocked()
        {
            Transform dial = null;
            Build(() =>
            {
                dial = new GameObject("Dial").transform;
                // The dial starts at 300° of yaw, away from zero.
                dial.rotation = Quaternion.Euler(0f, 300f, 0f);
                return Add<Dial2>("Lock", ("m_Flag", Flag.異界に迷い込んだ), ("m_Dial", dial), ("m_AudioSource", Click()));
            });

            Examine();
            // Twenty frames of left turn with nothing to stop them; the cancel after them ends the
            // scene with the lock still shut.
            Hold("Dial/LeftRotation", () => false, 20);
            Press("Dial/Cancel", 3);
            Assert.True(Closed);
            Assert.False(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));

            Examine();
            // The yaw wraps from 359 to 0, so a value under 5 means the dial is within 5° of zero
            // when it is released.
            Hold("Dial/RightRotation", () => dial.eulerAngles.y < 5f);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GimmickBoxDialOpensAtEitherSideOfItsMark()
        {
            Transform dial = null;
            GameObject lid = null;
            Build(() =>
            {
                dial = new GameObject("Dial").transform;
                dial.localRotation = Quaternion.Euler(0f, 0f, 30f);
                lid = new GameObject("Lid");
                // The event holds the lid; once the box opens, the test expects the lid to be
                // inactive.
                var open = Add<FlagEvent_ObjectSet>("OpenLid", ("m_Obj", lid), ("m_Type", 1));
                return Add<Dial3>("Box", ("m_Dial", dial), ("m_Event", open), ("m_AudioSource", Click()));
            });

            // Turned back past 0° to 355°: still on the mark.
            Examine();
            // The hold stops once z is between 180 and 356, that is, turned back past 0 to at most
            // 355°; releasing 5° on the far side of the mark still opens the box.
            Hold("Dial/LeftRotation", () => dial.localEulerAngles.z > 180f && dial.localEulerAngles.z < 356f);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(Flag.弁護士会館6F備品保管室のギミックボックスを解錠した));
            Assert.False(lid.activeSelf);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ClockIsSolvedWhenBothHandsPointRightHoweverTheyWereTurned()
        {
            ClockGimmick clock = null;
            Build(() =>
            {
                // Each hand gets its own transform, a renderer and the x angle it must reach: -180
                // for the first hand, 60 for the second.
                ClockGimmick.ClockHand Hand(int correct) => SerializedFields.Set(SerializedFields.Set(SerializedFields.Set(new ClockGimmick.ClockHand(),
                    "m_Hand", new GameObject("Hand").transform), "m_Renderer", Ui<MeshRenderer>("Hand")), "m_CorrectAngleX", correct);
                var mat = new Material((Shader)null);
                clock = Add<ClockGimmick>("Clock", ("m_Hands", new[] { Hand(-180), Hand(60) }), ("m_NormalMat", mat), ("m_SelectedMat", mat), ("m_AudioSource", Click()));
                return clock;
            });

            // The first hand goes a quarter back and cancel ends the scene unsolved.
            Examine();
            // Decision selects the first hand and the right press turns it; the first cancel steps
            // out of the hand and the second ends the scene.
            Press("Clock/Decision");
            Press("Clock/RightRotation");
            Press("Clock/Cancel");
            Press("Clock/Cancel", 3);
            Assert.True(Closed);
            Assert.False(BitCalculator.FlagCheck(Flag.法律事務所1時計の謎を解いた));

            // Then it goes on the other way round to six o'clock, and the second hand two steps.
            Examine();
            Press("Clock/Decision");
            // The first hand starts from where the earlier attempt left it, and seven left steps
            // bring it round the other way to its correct angle.
            for (int i = 0; i < 7; i++) Press("Clock/LeftRotation");
            Press("Clock/Cancel");
            // GamepadRight moves the selection to the second hand.
            Press("Clock/GamepadRight");
            Press("Clock/Decision");
            Press("Clock/LeftRotation");
            // The second left step puts both hands right, so the scene closes without a cancel.
            Press("Clock/LeftRotation", 3);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(Flag.法律事務所1時計の謎を解いた));
            Assert.Empty(Engine.Errors);
        }
    

        [Fact]
        public void KeypadOpensOnTheRightCodeAndClearsAWrongOne()
        {
            // A full trial-game start is used because the keypad's menu and text come from
            // PasswordInputManager.instance.
            TestPaths.StartTrialGame();
            var pad = (GameObject)SerializedFields.Get(PasswordInputManager.instance, "m_Menu");
            var shown = (TMPro.TextMeshProUGUI)SerializedFields.Get(PasswordInputManager.instance, "m_Text");
            Engine.Build(() =>
            {
                var code = new GameEventController.PasswordInputEvent();
                // A two-digit code, 15, that sets the flag and runs no further events.
                SerializedFields.Set(code, "m_Max", 2);
                SerializedFields.Set(code, "m_CorrectWord", "15");
                SerializedFields.Set(code, "m_Flag", Flag.異界に迷い込んだ);
                SerializedFields.Set(code, "m_Events", new FlagEventBase[0]);
                m_Scene = Add<GameEventController>("Door", ("m_GameEventList", new List<GameEventController.GameEvent> {
                    new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.イベント }, code, new GameEventController.ModeChangeEvent { m_Mode = ModeManager.Mode.ゲーム } }));
            });
            // Two frames let the new scene object start before it is examined.
            Engine.Step(2);
            Examine();
            Assert.True(pad.activeSelf);

            // 1 then 2 and enter: wrong, the entry is cleared and the pad stays.
            Press("UI/DECISION_GAMEPAD");
            Press("UI/RIGHT");
            Press("UI/DECISION_GAMEPAD");
            // The cursor starts on 1, and RIGHT moves it to 2, so the two decisions enter 12.
            Assert.Equal("12", shown.text);
            // Three downs and a right reach the enter key.
            Press("UI/DOWN"); Press("UI/DOWN"); Press("UI/DOWN"); Press("UI/RIGHT");
            Press("UI/DECISION_GAMEPAD");
            Assert.Equal("", shown.text);
            Assert.True(pad.activeSelf);
            Assert.False(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));

            // Back to 1, then 5 below and right of it, enter: right.
            Press("UI/UP"); Press("UI/UP"); Press("UI/UP"); Press("UI/LEFT"); Press("UI/LEFT");
            Press("UI/DECISION_GAMEPAD");
            // One down and one right from 1 is 5, and from 5 two downs and a right reach enter.
            Press("UI/DOWN"); Press("UI/RIGHT");
            Press("UI/DECISION_GAMEPAD");
            Press("UI/DOWN"); Press("UI/DOWN"); Press("UI/RIGHT");
            Press("UI/DECISION_GAMEPAD", 4);
            Assert.False(pad.activeSelf);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(Flag.異界に迷い込んだ));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LadderTakesThePlayerUpToTheFloorAboveAndBackDown()
        {
            PlayerManager player = null;
            // Builds a bare transform at (0, y, z) to mark a ladder position.
            Transform Point(float y, float z) { var t = new GameObject("Point").transform; t.position = new Vector3(0f, y, z); return t; }
            Build(() =>
            {
                player = Player();
                // The ladder stands 1 m ahead and leads to a floor 3 m up.
                Add<Collider>("UpperFloor", ("m_Size", new Vector3(4f, 1f, 4f))).transform.position = new Vector3(0f, 2.5f, 3f);
                // The foot spot is 0.9 high at z 0, the ladder's lower points are 0.6 ahead, its
                // upper points are 3.4 to 3.5 high, and the upper floor spot is 3.9 high and 1.5
                // ahead.
                return Add<LadderEvent>("Ladder", ("m_DownPosition", Point(0.9f, 0f)), ("m_StartPosition_Down", Point(0.9f, 0.6f)), ("m_DownEventPos", Point(0.8f, 0.6f)),
                    ("m_UpEventPos", Point(3.5f, 0.6f)), ("m_StartPosition_Up", Point(3.4f, 0.6f)), ("m_UpFloorPosition", Point(3.9f, 1.5f)), ("m_AudioClip", new AudioClip()));
            });

            Examine();
            Engine.Step(60);
            // Sixty frames after examining, the player stands at the ladder's z of 0.6.
            Assert.Equal(0.6f, player.transform.position.z, 2);
            // Up is held until the scene closes or 300 frames pass, and the following 60 frames
            // let the player settle on the upper floor.
            Hold("Ladder/Up", () => Closed, 300);
            Engine.Step(60);
            Assert.True(Closed);
            Assert.Equal(3.9f, player.transform.position.y, 2);

            // The second examine begins from the upper floor, so the same scene takes the player
            // down and ends exactly at m_DownPosition.
            Examine();
            Engine.Step(60);
            Hold("Ladder/Down", () => Closed, 300);
            Engine.Step(60);
            Assert.True(Closed);
            Assert.Equal(new Vector3(0f, 0.9f, 0f), player.transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WarpCorridorPutsThePlayerAtTheSameShareOfTheOtherCorridor()
        {
            PlayerManager player = null;
            PlayerWarpGimmick warp = null;
            Engine.Build(() =>
            {
                // Managers and a player only, with no scripted scene; the trigger is sent directly
                // below.
                Managers();
                player = Player();
                // The trigger range runs from z -5 to 15 and the target from z 0 to 40; a player
                // at z 0 is a quarter along (5 of 20), which maps to 10 of 40, giving (100, 0.9,
                // 10).
                warp = Add<PlayerWarpGimmick>("Warp", ("m_ColliderRange", new[] { new Vector3(0f, 0f, -5f), new Vector3(0f, 0f, 15f) }),
                    ("m_WarpTargetRange", new[] { new Vector3(100f, 0.9f, 0f), new Vector3(100f, 0.9f, 40f) }));
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(5);

            // Calls the trigger handler directly, passing the player's CharacterController as the
            // collider that entered.
            TestPaths.Send(warp, "OnTriggerEnter", player.GetComponent<CharacterController>());

            Assert.Equal(new Vector3(100f, 0.9f, 10f), player.transform.position);
            Assert.Empty(Engine.Errors);
        }
    

        [Fact]
        public void MorseSwitchesSolveWhenEveryMarkIsRightAndCancelKeepsItUnsolved()
        {
            SwitchGimmick.Data[] switches = null;
            Build(() =>
            {
                // Three switches whose correct marks are コンマ, ハイフン and ハイフン, each with a comma
                // renderer and a hyphen renderer.
                switches = new[] { SwitchGimmick.Mark.コンマ, SwitchGimmick.Mark.ハイフン, SwitchGimmick.Mark.ハイフン }.Select(mark =>
                    SerializedFields.Set(new SwitchGimmick.Data { m_Renderers = new[] { Ui<MeshRenderer>("Comma"), Ui<MeshRenderer>("Hyphen") } }, "m_CorrectMark", mark)).ToArray();
                var mat = new Material((Shader)null);
                var gimmick = Add<SwitchGimmick>("Morse", ("m_DefaultMaterial", mat), ("m_SelectedMaterial", mat), ("m_Events", new FlagEventBase[0]), ("m_AudioClip", new AudioClip()));
                // The switch data goes onto the public m_DataArray field after the component is
                // added.
                gimmick.m_DataArray = switches;
                return gimmick;
            });
            const Flag solved = Flag.弁護士会館7Fモールス装置を解いた;

            Examine();
            // Right moves from switch 0 to switch 1, and Decision sets it.
            Press("SwitchGimmick/Gamepad_Right");
            Press("SwitchGimmick/Decision");
            // The hyphen renderer of switch 1 turning on shows that its mark changed.
            Assert.True(switches[1].m_Renderers[1].enabled);
            Press("SwitchGimmick/Cancel", 3);
            Assert.True(Closed);
            Assert.False(BitCalculator.FlagCheck(solved));

            Examine();
            // Switches 1 and 2 are each set once while switch 0 is left alone; the last Decision
            // completes the marks and closes the scene without a cancel.
            Press("SwitchGimmick/Gamepad_Right");
            Press("SwitchGimmick/Decision");
            Press("SwitchGimmick/Gamepad_Right");
            Press("SwitchGimmick/Decision", 3);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(solved));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RoutePanelTurnedToCloseTheWayFromStartToGoalSolvesThePuzzle()
        {
            Transform turned = null;
            Build(() =>
            {
                // 5 x 5 panels; the way runs up the left column from the start (20) and along the top row to the goal (4).
                bool[] Ways(params int[] open) => Enumerable.Range(0, 4).Select(open.Contains).ToArray();
                // 20, 15, 10 and 5 are open up and down, 0 turns from down to right, 2 and 3 are
                // open right and left, and 4 is open up and left; 1 is open up and down, which
                // breaks the top row.
                var ways = new Dictionary<int, bool[]> { [20] = Ways(0, 2), [15] = Ways(0, 2), [10] = Ways(0, 2), [5] = Ways(0, 2), [0] = Ways(1, 2),
                    [1] = Ways(0, 2), [2] = Ways(1, 3), [3] = Ways(1, 3), [4] = Ways(0, 3) };
                var panels = Enumerable.Range(0, 25).Select(id => new RootPuzzle.Panel
                {
                    m_AdjacentPanels = new[] { id >= 5 ? id - 5 : -1, id % 5 < 4 ? id + 1 : -1, id < 20 ? id + 5 : -1, id % 5 > 0 ? id - 1 : -1 },
                    m_Passable = ways.TryGetValue(id, out bool[] open) ? open : new bool[4],
                }).ToArray();
                MeshRenderer[] tiles = Enumerable.Range(0, 25).Select(i => Ui<MeshRenderer>("Panel" + i)).ToArray();
                // Tile 1 is the panel whose rotation the test checks.
                turned = tiles[1].transform;
                var mat = new Material((Shader)null);
                var puzzle = Add<RootPuzzle>("Route", ("m_PanelArray", tiles), ("m_Events", new FlagEventBase[0]), ("m_AudioSource", Click()),
                    ("m_OriginalMaterial", mat), ("m_SelectedMaterial", mat));
                puzzle.m_Panels = panels;
                return puzzle;
            });
            const Flag solved = Flag.裁判所3Fルートパズルを解いた;

            // Panel 1 stands upright and breaks the top row; cancel leaves it so.
            Examine();
            Press("RootPuzzle/Cancel", 3);
            Assert.True(Closed);
            Assert.False(BitCalculator.FlagCheck(solved));

            Examine();
            // Right moves the cursor from panel 0 to panel 1.
            Press("RootPuzzle/Gamepad_Right");
            Press("RootPuzzle/Decision", 4);
            // Decision turns panel 1 to 270° about z, which joins the way from start to goal.
            Assert.Equal(270f, turned.eulerAngles.z, 1);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(solved));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PuzzlePieceSlidAndTurnedIntoPlaceSolvesTheBox()
        {
            Transform piece = null;
            Build(() =>
            {
                var box = new GameObject("Box").transform;
                piece = Ui<Transform>("Piece", box);
                // The piece starts at x 0.2, z 0, while its correct place is 0.1 further along z.
                piece.localPosition = new Vector3(0.2f, 0f, 0f);
                var mat = new Material((Shader)null);
                return Add<ObjectPuzzle>("Puzzle", ("m_Fragments", new[] { SerializedFields.Set(new ObjectPuzzle.Fragment { m_Obj = piece, m_CorrectPos = new Vector3(0.2f, 0f, 0.1f) },
                    "m_MeshRenderer", Ui<MeshRenderer>("Piece")) }), ("m_OriginalMaterial", mat), ("m_SelectedMaterial", mat), ("m_AudioClip", new AudioClip()));
            });
            const Flag solved = Flag.裁判所2F裁判官室のギミックボックスのパズルを解いた;

            // Picked up and put down in the wrong place, then left.
            Examine();
            Press("ObjectPuzzle/Decision");
            Press("ObjectPuzzle/Decision");
            Press("ObjectPuzzle/Cancel", 3);
            Assert.True(Closed);
            Assert.False(BitCalculator.FlagCheck(solved));

            Examine();
            Press("ObjectPuzzle/Decision");
            InputSystem.Set("ObjectPuzzle/Move", new Vector2(0f, 1f), Gamepad.current);
            // Move is held forward until z reaches 0.1 or 200 frames pass, then zeroed.
            for (int i = 0; i < 200 && piece.localPosition.z < 0.1f; i++) Engine.Step();
            InputSystem.Set("ObjectPuzzle/Move", Vector2.zero, Gamepad.current);
            // The turn stops once y is within 5° of zero on either side of the wrap; since Hold
            // checks before every frame, a piece already aligned is not turned.
            Hold("ObjectPuzzle/Right", () => piece.localEulerAngles.y < 5f || piece.localEulerAngles.y > 355f, 400);
            // Decision puts the piece down in place, which solves the box and ends the scene.
            Press("ObjectPuzzle/Decision", 4);
            Assert.True(Closed);
            Assert.True(BitCalculator.FlagCheck(solved));
            Assert.Empty(Engine.Errors);
        }
    }
}
