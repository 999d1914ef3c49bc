// Stand-in for Unity's Input System package (the real package is not available here): action maps
// and actions with bindings to a keyboard, a mouse and a gamepad. There is no hardware: whoever plays
// the engine's part presses, holds, releases and sets actions by "Map/Action" name and device, and
// each change takes effect at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public abstract class InputDevice
    {
        public string name => GetType().Name;
        public override string ToString() => name;
    }

    /// <summary>
    /// Each current device is a fixed instance that is never null. In the Input System, current is
    /// null while no such device is present.
    /// </summary>
    public sealed class Keyboard : InputDevice { public static Keyboard current { get; } = new Keyboard(); }
    public sealed class Mouse : InputDevice { public static Mouse current { get; } = new Mouse(); }
    public sealed class Gamepad : InputDevice { public static Gamepad current { get; } = new Gamepad(); }

    public sealed class InputControl
    {
        public InputDevice device { get; }
        public string path { get; }
        internal InputControl(InputDevice device, string path) { this.device = device; this.path = path; }
    }

    public enum InputActionType { Value, Button, PassThrough }

    public enum InputActionChange { ActionEnabled, ActionDisabled, ActionStarted, ActionPerformed, ActionCanceled }

    public sealed class InputAction
    {
        internal readonly List<string> m_Bindings = new List<string>();
        int m_PressedFrame = -1, m_ReleasedFrame = -1;
        bool m_Held;
        object m_Value;

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public InputControl activeControl { get; private set; }

        public InputAction(string name = null, InputActionType type = InputActionType.Button, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) m_Bindings.Add(binding);
        }

        public InputAction AddBinding(string path)
        {
            m_Bindings.Add(path);
            return this;
        }

        /// <summary>A binding made of parts (a "2DVector" of four keys); each part binds its device.</summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;

            internal CompositeSyntax(InputAction action) { m_Action = action; }

            /// <summary>
            /// The part name is ignored and the part is stored as a plain binding, so no combined
            /// value is built from the parts. The Input System folds a 2DVector's up, down, left
            /// and right parts into one Vector2.
            /// </summary>
            public CompositeSyntax With(string name, string binding)
            {
                m_Action.m_Bindings.Add(binding);
                return this;
            }
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            InputSystem.Notify(this, InputActionChange.ActionEnabled);
        }

        public bool WasPressedThisFrame() => enabled && m_PressedFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => enabled && m_ReleasedFrame == Time.frameCount;
        public bool IsPressed() => enabled && m_Held;

        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!enabled) return default;
            if (m_Value is TValue v) return v;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)(m_Held ? 1f : 0f);
            // A type that matches neither the stored value nor float gives default here. The Input
            // System throws when the requested type does not match the control's value type.
            return default;
        }

        internal InputControl Control(InputDevice device)
        {
            string prefix = "<" + device.name + ">";
            string path = m_Bindings.FirstOrDefault(b => b.StartsWith(prefix));
            if (path == null) throw new InvalidOperationException(actionMap?.name + "/" + name + " has no binding on the " + device.name);
            return new InputControl(device, path);
        }

        internal InputDevice DefaultDevice()
        {
            string first = m_Bindings.FirstOrDefault() ?? "<Keyboard>";
            if (first.StartsWith("<Gamepad>")) return Gamepad.current;
            if (first.StartsWith("<Mouse>")) return Mouse.current;
            return Keyboard.current;
        }

        internal void Apply(InputControl control, bool held, object value, int frame)
        {
            activeControl = control;
            m_Value = value;
            if (held && !m_Held) m_PressedFrame = frame;
            if (!held && m_Held) m_ReleasedFrame = frame;
            m_Held = held;
            // Only ActionPerformed or ActionCanceled is raised here. The Input System also raises
            // ActionStarted when a control begins to actuate.
            if (enabled) InputSystem.Notify(this, held || value != null ? InputActionChange.ActionPerformed : InputActionChange.ActionCanceled);
        }
    }

    public sealed class InputActionMap
    {
        readonly List<InputAction> m_Actions = new List<InputAction>();

        public string name { get; }
        public bool enabled { get; private set; }

        public InputActionMap(string name = null)
        {
            this.name = name;
            InputSystem.s_Maps.Add(this);
        }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Button, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = this };
            m_Actions.Add(action);
            // An action added to an enabled map is enabled at once here. The Input System refuses
            // to add actions to a map while it is enabled.
            if (enabled) action.Enable();
            return action;
        }

        public InputAction FindAction(string actionName, bool throwIfNotFound = false)
        {
            InputAction a = m_Actions.FirstOrDefault(x => string.Equals(x.name, actionName, StringComparison.OrdinalIgnoreCase));
            if (a == null && throwIfNotFound) throw new ArgumentException("No action " + actionName + " in " + name);
            return a;
        }

        public void Enable()
        {
            enabled = true;
            foreach (InputAction a in m_Actions) a.Enable();
        }
    }

    public static class InputSystem
    {
        internal static readonly List<InputActionMap> s_Maps = new List<InputActionMap>();
        static readonly List<(int frame, Action apply)> s_Queue = new List<(int, Action)>();

        /// <summary>Raised when an action is enabled, disabled, performed or cancelled; the object is the InputAction.</summary>
        public static event Action<object, InputActionChange> onActionChange;

        internal static void Notify(InputAction action, InputActionChange change) => onActionChange?.Invoke(action, change);

        static InputAction Find(string path)
        {
            int slash = path.IndexOf('/');
            if (slash < 0) throw new ArgumentException("An action is named as Map/Action: " + path);
            string map = path.Substring(0, slash), action = path.Substring(slash + 1);
            for (int i = s_Maps.Count - 1; i >= 0; i--)
                if (string.Equals(s_Maps[i].name, map, StringComparison.OrdinalIgnoreCase) && s_Maps[i].FindAction(action) is InputAction a)
                    return a;
            throw new ArgumentException("No input action " + path);
        }

        static void Queue(int delay, string path, InputDevice device, bool? held, object value)
        {
            InputAction action = Find(path);
            bool hold = held ?? (action.type == InputActionType.PassThrough || (Vector2)value != Vector2.zero);
            InputControl control = action.Control(device ?? action.DefaultDevice());
            s_Queue.Add((Time.frameCount + delay, () => action.Apply(control, hold, value, Time.frameCount)));
        }

        /// <summary>Presses and holds the action's control on the device (its first binding's device when none is given).</summary>
        public static void Press(string path, InputDevice device = null) => Queue(1, path, device, true, null);

        public static void Release(string path, InputDevice device = null) => Queue(1, path, device, false, null);

        /// <summary>Presses the control for one frame and releases it on the next.</summary>
        public static void Tap(string path, InputDevice device = null)
        {
            Queue(1, path, device, true, null);
            Queue(2, path, device, false, null);
        }

        /// <summary>Sets a value (a stick, a pointer position); a non-zero value holds a value action, zero releases it.</summary>
        public static void Set(string path, Vector2 value, InputDevice device = null) => Queue(1, path, device, null, value);

        internal static void BeginFrame(int frame)
        {
            foreach (var entry in s_Queue.Where(e => e.frame <= frame).ToArray())
            {
                s_Queue.Remove(entry);
                entry.apply();
            }
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_Maps.Clear();
            onActionChange = null;
        }
    }
}
