// Stand-in for Unity's Input System package: a keyboard, a mouse and a gamepad whose buttons the start
// presses and releases, onAnyButtonPress, control paths, input-actions JSON with composites, and PlayerInput
// with its actions, pairing and callbacks. Queued changes are applied at the start of each frame.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        public string name;
        public string path;
        public string displayName;
        public InputDevice device;
        internal float m_Value;
    }

    public class InputDevice : InputControl
    {
        internal readonly List<InputControl> m_Controls = new List<InputControl>();

        internal InputDevice(string layout, string controls)
        {
            name = displayName = layout;
            path = "/" + layout;
            device = this;
            foreach (string control in controls.Split(' '))
            {
                m_Controls.Add(new InputControl { name = control, path = path + "/" + control, device = this });
            }
        }

        /// <summary>
        /// The control at the path below the device, such as "a" or "dpad/left"; null when there is none.
        /// </summary>
        public InputControl this[string controlPath] => m_Controls.Find(control => string.Equals(control.name, controlPath, StringComparison.OrdinalIgnoreCase));
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; } = new Keyboard();

        Keyboard() : base("Keyboard", "a b c d e f g h i j k l m n o p q r s t u v w x y z 1 2 3 4 5 6 7 8 9 0 space enter escape tab backspace leftArrow rightArrow upArrow downArrow leftShift rightShift leftCtrl rightCtrl")
        {
        }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();

        Mouse() : base("Mouse", "leftButton rightButton middleButton")
        {
        }

        public InputControl leftButton => this["leftButton"];
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; } = new Gamepad();

        Gamepad() : base("Gamepad", "buttonSouth buttonEast buttonWest buttonNorth leftShoulder rightShoulder leftTrigger rightTrigger start select dpad/up dpad/down dpad/left dpad/right leftStickPress rightStickPress")
        {
        }
    }

    public class ButtonPressObservable
    {
        internal readonly List<Action<InputControl>> m_Listeners = new List<Action<InputControl>>();

        class Subscription : IDisposable
        {
            internal ButtonPressObservable m_Owner;
            internal Action<InputControl> m_Listener;

            public void Dispose() => m_Owner.m_Listeners.Remove(m_Listener);
        }

        public IDisposable Call(Action<InputControl> listener)
        {
            m_Listeners.Add(listener);
            return new Subscription { m_Owner = this, m_Listener = listener };
        }
    }

    public static class InputSystem
    {
        static readonly List<(InputControl, float)> s_Queue = new List<(InputControl, float)>();

        /// <summary>
        /// These three devices are fixed for the whole run, whereas Unity's list changes as devices
        /// are added and removed, and its Keyboard.current and the others can be null.
        /// </summary>
        public static readonly InputDevice[] devices = { Keyboard.current, Mouse.current, Gamepad.current };

        public static ButtonPressObservable onAnyButtonPress { get; } = new ButtonPressObservable();

        /// <summary>
        /// Queues a new value for the control (1 pressed, 0 released); it takes effect at the next frame.
        /// </summary>
        public static void QueueValue(InputControl control, float value)
        {
            s_Queue.Add((control, value));
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            onAnyButtonPress.m_Listeners.Clear();
            foreach (var device in devices)
            {
                device.m_Controls.ForEach(control => control.m_Value = 0);
            }
        }

        internal static void Update()
        {
            var queue = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var (control, value) in queue)
            {
                bool pressed = control.m_Value == 0 && value > 0;
                control.m_Value = value;
                if (pressed)
                {
                    foreach (var listener in onAnyButtonPress.m_Listeners.ToArray())
                    {
                        listener(control);
                    }
                }
                foreach (var player in Object.FindObjectsByType<PlayerInput>(FindObjectsSortMode.None))
                {
                    player.Evaluate();
                }
            }
        }
    }

    public static class InputControlPath
    {
        /// <summary>
        /// True when a path such as "&lt;Keyboard&gt;/a" names the control.
        /// </summary>
        public static bool Matches(string expected, InputControl control)
        {
            // Only the "<Layout>/control" form is understood here, compared by exact name.
            // Wildcards, usages in braces and devices whose layout derives from the named one all
            // match in Unity's Matches, but they match nothing here.
            int end = expected.IndexOf('>');
            return expected.StartsWith("<") && end > 0
                && string.Equals(expected.Substring(1, end - 1), control.device.name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(expected.Substring(end + 1), control.path.Substring(control.device.path.Length), StringComparison.OrdinalIgnoreCase);
        }
    }

    public struct InputBinding
    {
        public string name;
        public string path;
        public string groups;
        public string action;
        public bool isComposite;
        public bool isPartOfComposite;

        /// <summary>
        /// No binding overrides exist here, so this is always the authored path; Unity returns the
        /// override path when one is set.
        /// </summary>
        public string effectivePath => path;
    }

    public class InputAction
    {
        public string name;
        public string type;

        public enum Phase
        {
            Started,
            Performed,
            Canceled
        }

        public struct CallbackContext
        {
            internal Phase m_Phase;
            internal Vector2 m_Value;

            public InputAction action { get; internal set; }

            public bool started => m_Phase == Phase.Started;

            public bool performed => m_Phase == Phase.Performed;

            public bool canceled => m_Phase == Phase.Canceled;

            /// <summary>
            /// A float reads the axis or button value, a Vector2 the whole vector.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct
            {
                // Unity throws when the type asked for does not match the action's value type;
                // here a float read of a Vector2 action gives its x instead.
                return typeof(TValue) == typeof(Vector2) ? (TValue)(object)m_Value : (TValue)(object)m_Value.x;
            }
        }
    }

    public class InputActionMap
    {
        public readonly List<InputAction> actions = new List<InputAction>();
        public readonly List<InputBinding> bindings = new List<InputBinding>();
    }

    public class InputActionAsset : ScriptableObject
    {
        public readonly List<InputActionMap> actionMaps = new List<InputActionMap>();

        /// <summary>
        /// Reads Unity's input-actions JSON: maps with their actions and bindings.
        /// </summary>
        public static InputActionAsset FromJson(string json)
        {
            string Text(JsonElement element, string property) => element.TryGetProperty(property, out var value) ? value.GetString() : "";
            bool Flag(JsonElement element, string property) => element.TryGetProperty(property, out var value) && value.GetBoolean();

            var asset = new InputActionAsset();
            foreach (var mapJson in JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap();
                foreach (var actionJson in mapJson.GetProperty("actions").EnumerateArray())
                {
                    map.actions.Add(new InputAction { name = Text(actionJson, "name"), type = Text(actionJson, "type") });
                }
                foreach (var bindingJson in mapJson.GetProperty("bindings").EnumerateArray())
                {
                    map.bindings.Add(new InputBinding
                    {
                        name = Text(bindingJson, "name"),
                        path = Text(bindingJson, "path"),
                        groups = Text(bindingJson, "groups"),
                        action = Text(bindingJson, "action"),
                        isComposite = Flag(bindingJson, "isComposite"),
                        isPartOfComposite = Flag(bindingJson, "isPartOfComposite")
                    });
                }
                asset.actionMaps.Add(map);
            }
            return asset;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        int m_PlayerIndex;
        string m_ControlScheme;
        InputDevice m_Device;
        readonly Dictionary<InputAction, Vector2> m_Values = new Dictionary<InputAction, Vector2>();

        public event Action<InputAction.CallbackContext> onActionTriggered;

        public int playerIndex => m_PlayerIndex;

        public string currentControlScheme => m_ControlScheme;

        /// <summary>
        /// Clones the prefab paired with the device and scheme; the index and pairing are in place before Awake.
        /// A playerIndex of -1 takes the lowest free index.
        /// </summary>
        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, InputDevice pairWithDevice = null)
        {
            // splitScreenIndex is ignored here, while Unity uses it to place the player in
            // split-screen.
            var clone = Engine.Clone(prefab);
            var player = clone.GetComponent<PlayerInput>();
            var taken = new List<PlayerInput>(FindObjectsByType<PlayerInput>(FindObjectsSortMode.None));
            while (playerIndex < 0 || taken.Exists(other => other != player && other.m_PlayerIndex == playerIndex))
            {
                playerIndex++;
            }
            player.m_PlayerIndex = playerIndex;
            player.m_ControlScheme = controlScheme;
            player.m_Device = pairWithDevice;
            Engine.AwakeTree(clone);
            return player;
        }

        /// <summary>
        /// Reads each action from the bindings of this player's scheme on its paired device and reports the
        /// changes. Button: started and performed on press, canceled on release. Value: started when it
        /// leaves zero, performed on each change, canceled when it returns to zero.
        /// </summary>
        internal void Evaluate()
        {
            if (!m_Awoken || !enabled || m_Device == null)
            {
                return;
            }
            foreach (var map in actions.actionMaps)
            {
                foreach (var action in map.actions)
                {
                    m_Values.TryGetValue(action, out var old);
                    var value = Read(map, action);
                    if (value == old)
                    {
                        continue;
                    }
                    m_Values[action] = value;
                    if (old == Vector2.zero)
                    {
                        Trigger(action, InputAction.Phase.Started, value);
                    }
                    if (value == Vector2.zero)
                    {
                        Trigger(action, InputAction.Phase.Canceled, value);
                    }
                    else if (old == Vector2.zero || action.type != "Button")
                    {
                        Trigger(action, InputAction.Phase.Performed, value);
                    }
                }
            }
        }

        void Trigger(InputAction action, InputAction.Phase phase, Vector2 value)
        {
            onActionTriggered?.Invoke(new InputAction.CallbackContext { action = action, m_Phase = phase, m_Value = value });
        }

        /// <summary>
        /// The strongest of the action's bindings; 1DAxis gives positive - negative, 2DVector a normalised
        /// (right - left, up - down).
        /// </summary>
        Vector2 Read(InputActionMap map, InputAction action)
        {
            var strongest = Vector2.zero;
            var composite = Vector2.zero;
            bool inComposite = false;
            foreach (var binding in map.bindings)
            {
                if (!binding.isPartOfComposite)
                {
                    if (inComposite && composite.magnitude > strongest.magnitude)
                    {
                        strongest = composite.normalized;
                    }
                    inComposite = binding.isComposite && binding.action == action.name;
                    composite = Vector2.zero;
                }
                if (binding.isComposite || (!inComposite && binding.action != action.name) || !Array.Exists(binding.groups.Split(';'), group => group == m_ControlScheme))
                {
                    continue;
                }
                var control = m_Device.m_Controls.Find(candidate => InputControlPath.Matches(binding.path, candidate));
                float pressed = control?.m_Value ?? 0;
                switch (binding.name)
                {
                    case "positive":
                    case "right":
                        composite.x += pressed;
                        break;
                    case "negative":
                    case "left":
                        composite.x -= pressed;
                        break;
                    case "up":
                        composite.y += pressed;
                        break;
                    case "down":
                        composite.y -= pressed;
                        break;
                    default:
                        strongest = pressed > strongest.magnitude ? new Vector2(pressed, 0) : strongest;
                        break;
                }
            }
            return inComposite && composite.magnitude > strongest.magnitude ? composite.normalized : strongest;
        }
    }
}
