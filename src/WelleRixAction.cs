/*
 * Builds the game's input actions in code: the constructor makes nine named action maps through
 * Map, which records each one in m_Maps, and hands each map to a struct that adds its actions and
 * bindings and keeps them as get-only properties. Enable then turns on every recorded map
 * together, so it has to follow construction. Nothing here switches one map off while another is
 * in use, so a key bound in several maps, such as escape, reaches all of those actions at once,
 * and the reading code chooses which one to act on.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// 入力アクション（Input System がアクションアセットから生成するクラス）
    /// One property per action map, each holding its actions; every action is bound to the
    /// keyboard or mouse and to the gamepad, so each input tells which device it came from.
    /// </summary>
    public class WelleRixAction
    {
        /// <summary>
        /// Every map made by Map, in creation order; Enable walks only this list, so a map created
        /// without Map would stay disabled.
        /// </summary>
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        /// <summary>
        /// Each property is a struct set once in the constructor; InputAction is a class, so a copy
        /// of the struct still refers to the same actions, and reading UI twice gives the same
        /// CANCEL object.
        /// </summary>
        public UIActions UI { get; }
        public GameActions Game { get; }
        public EventActions Event { get; }
        public LadderActions Ladder { get; }
        public DialActions Dial { get; }
        public ClockActions Clock { get; }
        public ObjectPuzzleActions ObjectPuzzle { get; }
        public RootPuzzleActions RootPuzzle { get; }
        public SwitchGimmickActions SwitchGimmick { get; }

        /// <summary>
        /// The order here only sets the order of m_Maps; action names need to be unique only inside
        /// one map, so several maps can each have a Cancel or MousePos without a clash.
        /// </summary>
        public WelleRixAction()
        {
            UI = new UIActions(Map("UI"));
            Game = new GameActions(Map("Game"));
            Event = new EventActions(Map("Event"));
            Ladder = new LadderActions(Map("Ladder"));
            Dial = new DialActions(Map("Dial"));
            Clock = new ClockActions(Map("Clock"));
            ObjectPuzzle = new ObjectPuzzleActions(Map("ObjectPuzzle"));
            RootPuzzle = new RootPuzzleActions(Map("RootPuzzle"));
            SwitchGimmick = new SwitchGimmickActions(Map("SwitchGimmick"));
        }

        /// <summary>
        /// Creates an empty, still disabled map and registers it before the struct adds any action,
        /// since the Input System refuses new actions on an enabled map.
        /// </summary>
        private InputActionMap Map(string name)
        {
            var map = new InputActionMap(name);
            m_Maps.Add(map);
            return map;
        }

        // 全マップを有効化
        public void Enable()
        {
            // Enabling resolves the bindings, so every action and binding from the struct
            // constructors has to be in place before this call.
            foreach (InputActionMap map in m_Maps) map.Enable();
        }

        // メニュー操作
        public struct UIActions
        {
            public InputAction CANCEL { get; }
            /// <summary>
            /// Decision is split by device: the pad presses buttonSouth, the mouse clicks its left
            /// button, and no key is bound, so a click can be handled by where the pointer is, as
            /// SettingMenu does with a raycast.
            /// </summary>
            public InputAction DECISION_GAMEPAD { get; }
            public InputAction DECISION_MOUSE { get; }
            // The directions are the left stick, so m_UiMove can read them as stick input.
            public InputAction UP { get; }
            public InputAction DOWN { get; }
            public InputAction LEFT { get; }
            public InputAction RIGHT { get; }
            /// <summary>
            /// PassThrough passes on every pointer move with no press phase, so the current screen
            /// position is read from it rather than waited for as a press.
            /// </summary>
            public InputAction MOUSEPOS { get; }
            // ショートカット登録（ゲーム中のショートカットと同じボタン）
            public InputAction SHORTCUT1 { get; }
            public InputAction SHORTCUT2 { get; }
            public InputAction SHORTCUT3 { get; }
            public InputAction SHORTCUT4 { get; }
            /// <summary>
            /// Only the pad has these slider steps; no keyboard key is bound to them.
            /// </summary>
            public InputAction SLIDERLEFT_GAMEPAD { get; }
            public InputAction SLIDERRIGHT_GAMEPAD { get; }

            public UIActions(InputActionMap map)
            {
                // Escape and the east button close a menu; the same pair is Cancel in every puzzle
                // map below, and escape is also Game.OpenPauseMenu and Event.Pause, so one press
                // of escape reaches all of them.
                CANCEL = map.AddAction("CANCEL", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                DECISION_GAMEPAD = map.AddAction("DECISION_GAMEPAD", InputActionType.Button, "<Gamepad>/buttonSouth");
                DECISION_MOUSE = map.AddAction("DECISION_MOUSE", InputActionType.Button, "<Mouse>/leftButton");
                // A stick direction on a Button action counts as pressed once the tilt passes the
                // press point, so a slight tilt does not move the cursor and a held tilt behaves
                // like a held arrow key.
                UP = map.AddAction("UP", InputActionType.Button, "<Keyboard>/upArrow").AddBinding("<Gamepad>/leftStick/up");
                DOWN = map.AddAction("DOWN", InputActionType.Button, "<Keyboard>/downArrow").AddBinding("<Gamepad>/leftStick/down");
                LEFT = map.AddAction("LEFT", InputActionType.Button, "<Keyboard>/leftArrow").AddBinding("<Gamepad>/leftStick/left");
                RIGHT = map.AddAction("RIGHT", InputActionType.Button, "<Keyboard>/rightArrow").AddBinding("<Gamepad>/leftStick/right");
                MOUSEPOS = map.AddAction("MOUSEPOS", InputActionType.PassThrough, "<Mouse>/position");
                // Keys 1 to 4 pair with dpad up, right, down, left in that order, the same pairing
                // as Game.Shortcut1 to Shortcut4.
                SHORTCUT1 = map.AddAction("SHORTCUT1", InputActionType.Button, "<Keyboard>/1").AddBinding("<Gamepad>/dpad/up");
                SHORTCUT2 = map.AddAction("SHORTCUT2", InputActionType.Button, "<Keyboard>/2").AddBinding("<Gamepad>/dpad/right");
                SHORTCUT3 = map.AddAction("SHORTCUT3", InputActionType.Button, "<Keyboard>/3").AddBinding("<Gamepad>/dpad/down");
                SHORTCUT4 = map.AddAction("SHORTCUT4", InputActionType.Button, "<Keyboard>/4").AddBinding("<Gamepad>/dpad/left");
                SLIDERLEFT_GAMEPAD = map.AddAction("SLIDERLEFT_GAMEPAD", InputActionType.Button, "<Gamepad>/leftShoulder");
                SLIDERRIGHT_GAMEPAD = map.AddAction("SLIDERRIGHT_GAMEPAD", InputActionType.Button, "<Gamepad>/rightShoulder");
            }
        }

        // ゲーム中の操作
        public struct GameActions
        {
            public InputAction Move { get; }
            public InputAction Look { get; }
            public InputAction Run { get; }
            public InputAction QuickTurn { get; }
            public InputAction Interact { get; }
            public InputAction Attack { get; }
            public InputAction HoldWeapon { get; }
            public InputAction Guard { get; }
            public InputAction Reload { get; }
            public InputAction Zoom { get; }
            public InputAction Crouch { get; }
            public InputAction FlashLight { get; }
            public InputAction OpenMapMenu { get; }
            public InputAction OpenPauseMenu { get; }
            public InputAction OpenStatusMenu { get; }
            public InputAction Shortcut1 { get; }
            public InputAction Shortcut2 { get; }
            public InputAction Shortcut3 { get; }
            public InputAction Shortcut4 { get; }

            public GameActions(InputActionMap map)
            {
                // A WASD composite and the left stick feed one Vector2; with the composite's
                // default normalized mode, W and D together give about (0.71, 0.71) rather than
                // (1, 1), so keys never exceed the stick's length.
                Move = map.AddAction("Move", InputActionType.Value);
                Move.AddCompositeBinding("2DVector")
                    .With("Up", "<Keyboard>/w")
                    .With("Down", "<Keyboard>/s")
                    .With("Left", "<Keyboard>/a")
                    .With("Right", "<Keyboard>/d");
                Move.AddBinding("<Gamepad>/leftStick");
                // Mouse delta is motion since the last frame in pixels while the stick gives -1 to
                // 1, so the same Look value means a different turn per device unless the reader
                // scales it by device.
                Look = map.AddAction("Look", InputActionType.Value, "<Mouse>/delta").AddBinding("<Gamepad>/rightStick");
                Run = map.AddAction("Run", InputActionType.Button, "<Keyboard>/leftShift").AddBinding("<Gamepad>/leftStickPress");
                // The right shoulder is QuickTurn here and SLIDERRIGHT_GAMEPAD in the UI map; both
                // maps are enabled, so menu and game code each have to read only their own action.
                QuickTurn = map.AddAction("QuickTurn", InputActionType.Button, "<Keyboard>/q").AddBinding("<Gamepad>/rightShoulder");
                // buttonSouth interacts here, decides in the UI and advances an event; the east
                // button crouches here but cancels in the UI and puzzle maps.
                Interact = map.AddAction("Interact", InputActionType.Button, "<Keyboard>/e").AddBinding("<Gamepad>/buttonSouth");
                Attack = map.AddAction("Attack", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/rightTrigger");
                HoldWeapon = map.AddAction("HoldWeapon", InputActionType.Button, "<Mouse>/rightButton").AddBinding("<Gamepad>/leftTrigger");
                // Guard is read only with a melee weapon raised and Zoom only with the rifle raised,
                // so they share a gamepad button.
                Guard = map.AddAction("Guard", InputActionType.Button, "<Keyboard>/space").AddBinding("<Gamepad>/leftShoulder");
                Zoom = map.AddAction("Zoom", InputActionType.Button, "<Mouse>/middleButton").AddBinding("<Gamepad>/leftShoulder");
                Reload = map.AddAction("Reload", InputActionType.Button, "<Keyboard>/r").AddBinding("<Gamepad>/buttonWest");
                Crouch = map.AddAction("Crouch", InputActionType.Button, "<Keyboard>/c").AddBinding("<Gamepad>/buttonEast");
                FlashLight = map.AddAction("FlashLight", InputActionType.Button, "<Keyboard>/f").AddBinding("<Gamepad>/buttonNorth");
                OpenMapMenu = map.AddAction("OpenMapMenu", InputActionType.Button, "<Keyboard>/m").AddBinding("<Gamepad>/rightStickPress");
                OpenPauseMenu = map.AddAction("OpenPauseMenu", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/start");
                OpenStatusMenu = map.AddAction("OpenStatusMenu", InputActionType.Button, "<Keyboard>/tab").AddBinding("<Gamepad>/select");
                Shortcut1 = map.AddAction("Shortcut1", InputActionType.Button, "<Keyboard>/1").AddBinding("<Gamepad>/dpad/up");
                Shortcut2 = map.AddAction("Shortcut2", InputActionType.Button, "<Keyboard>/2").AddBinding("<Gamepad>/dpad/right");
                Shortcut3 = map.AddAction("Shortcut3", InputActionType.Button, "<Keyboard>/3").AddBinding("<Gamepad>/dpad/down");
                Shortcut4 = map.AddAction("Shortcut4", InputActionType.Button, "<Keyboard>/4").AddBinding("<Gamepad>/dpad/left");
            }
        }

        // イベント中の操作
        public struct EventActions
        {
            public InputAction Next { get; }
            public InputAction Pause { get; }
            public InputAction Skip { get; }

            public EventActions(InputActionMap map)
            {
                // Next shares the left button with Game.Attack and the south button with
                // Game.Interact, so an event press also reads as Attack or Interact to any code
                // still polling the Game map.
                Next = map.AddAction("Next", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/buttonSouth");
                Pause = map.AddAction("Pause", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/start");
                // Skip uses space, the key of Game.Guard, and the north button of Game.FlashLight.
                Skip = map.AddAction("Skip", InputActionType.Button, "<Keyboard>/space").AddBinding("<Gamepad>/buttonNorth");
            }
        }

        // 梯子の昇り降り
        public struct LadderActions
        {
            public InputAction Up { get; }
            public InputAction Down { get; }

            public LadderActions(InputActionMap map)
            {
                // Climbing reads W and S as buttons, not the Move vector, so on the pad only a
                // tilt past the press point counts and the ladder gets no partial speed.
                Up = map.AddAction("Up", InputActionType.Button, "<Keyboard>/w").AddBinding("<Gamepad>/leftStick/up");
                Down = map.AddAction("Down", InputActionType.Button, "<Keyboard>/s").AddBinding("<Gamepad>/leftStick/down");
            }
        }

        // ダイヤル錠
        public struct DialActions
        {
            public InputAction Cancel { get; }
            public InputAction LeftRotation { get; }
            public InputAction RightRotation { get; }

            public DialActions(InputActionMap map)
            {
                Cancel = map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                // Both turns are buttons, so a caller reading the press edge gets one step per key
                // press or stick tilt.
                LeftRotation = map.AddAction("LeftRotation", InputActionType.Button, "<Keyboard>/a").AddBinding("<Gamepad>/leftStick/left");
                RightRotation = map.AddAction("RightRotation", InputActionType.Button, "<Keyboard>/d").AddBinding("<Gamepad>/leftStick/right");
            }
        }

        // 時計ギミック（マウスは針をクリックで選び、ゲームパッドは左右で選ぶ）
        public struct ClockActions
        {
            public InputAction Cancel { get; }
            public InputAction Decision { get; }
            public InputAction GamepadLeft { get; }
            public InputAction GamepadRight { get; }
            public InputAction LeftRotation { get; }
            public InputAction RightRotation { get; }
            public InputAction MousePos { get; }

            public ClockActions(InputActionMap map)
            {
                Cancel = map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                Decision = map.AddAction("Decision", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/buttonSouth");
                // Picking a hand on the pad uses the dpad while turning uses the shoulders, so
                // picking and turning never share a pad button.
                GamepadLeft = map.AddAction("GamepadLeft", InputActionType.Button, "<Gamepad>/dpad/left");
                GamepadRight = map.AddAction("GamepadRight", InputActionType.Button, "<Gamepad>/dpad/right");
                // A and D turn the hand on the keyboard; there is no keyboard key for picking a
                // hand.
                LeftRotation = map.AddAction("LeftRotation", InputActionType.Button, "<Keyboard>/a").AddBinding("<Gamepad>/leftShoulder");
                RightRotation = map.AddAction("RightRotation", InputActionType.Button, "<Keyboard>/d").AddBinding("<Gamepad>/rightShoulder");
                MousePos = map.AddAction("MousePos", InputActionType.PassThrough, "<Mouse>/position");
            }
        }

        // 置物パズル（マウスはポインターで置き、ゲームパッドはスティックで動かす）
        public struct ObjectPuzzleActions
        {
            public InputAction Cancel { get; }
            public InputAction Decision { get; }
            public InputAction Left { get; }
            public InputAction Right { get; }
            public InputAction Move { get; }
            public InputAction Position { get; }

            public ObjectPuzzleActions(InputActionMap map)
            {
                Cancel = map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                Decision = map.AddAction("Decision", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/buttonSouth");
                Left = map.AddAction("Left", InputActionType.Button, "<Keyboard>/a").AddBinding("<Gamepad>/leftShoulder");
                Right = map.AddAction("Right", InputActionType.Button, "<Keyboard>/d").AddBinding("<Gamepad>/rightShoulder");
                // Move is bound only to the pad and Position only to the mouse, so the unused one
                // stays at its default value while the player uses the other device.
                Move = map.AddAction("Move", InputActionType.Value, "<Gamepad>/leftStick");
                Position = map.AddAction("Position", InputActionType.PassThrough, "<Mouse>/position");
            }
        }

        // 根のパズル
        public struct RootPuzzleActions
        {
            public InputAction Cancel { get; }
            public InputAction Decision { get; }
            public InputAction Gamepad_UP { get; }
            public InputAction Gamepad_Down { get; }
            public InputAction Gamepad_Left { get; }
            public InputAction Gamepad_Right { get; }
            public InputAction MousePos { get; }

            public RootPuzzleActions(InputActionMap map)
            {
                Cancel = map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                Decision = map.AddAction("Decision", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/buttonSouth");
                // Four dpad buttons give single steps on the pad; the mouse has no step actions
                // and works through MousePos and Decision.
                Gamepad_UP = map.AddAction("Gamepad_UP", InputActionType.Button, "<Gamepad>/dpad/up");
                Gamepad_Down = map.AddAction("Gamepad_Down", InputActionType.Button, "<Gamepad>/dpad/down");
                Gamepad_Left = map.AddAction("Gamepad_Left", InputActionType.Button, "<Gamepad>/dpad/left");
                Gamepad_Right = map.AddAction("Gamepad_Right", InputActionType.Button, "<Gamepad>/dpad/right");
                MousePos = map.AddAction("MousePos", InputActionType.PassThrough, "<Mouse>/position");
            }
        }

        // スイッチギミック
        public struct SwitchGimmickActions
        {
            public InputAction Cancel { get; }
            public InputAction Decision { get; }
            public InputAction Gamepad_Left { get; }
            public InputAction Gamepad_Right { get; }
            public InputAction MousePos { get; }

            public SwitchGimmickActions(InputActionMap map)
            {
                Cancel = map.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape").AddBinding("<Gamepad>/buttonEast");
                Decision = map.AddAction("Decision", InputActionType.Button, "<Mouse>/leftButton").AddBinding("<Gamepad>/buttonSouth");
                // Same layout as the root puzzle without up and down, so on the pad the switches
                // are picked along one line.
                Gamepad_Left = map.AddAction("Gamepad_Left", InputActionType.Button, "<Gamepad>/dpad/left");
                Gamepad_Right = map.AddAction("Gamepad_Right", InputActionType.Button, "<Gamepad>/dpad/right");
                MousePos = map.AddAction("MousePos", InputActionType.PassThrough, "<Mouse>/position");
            }
        }
    }
}
