// Stand-in for the Unity engine (input system: actions, bindings, devices, PlayerInput): written for this project from its callers; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputValue
    {
        private readonly float value;

        internal InputValue(float value)
        {
            this.value = value;
        }

        /// <summary>
        /// Only a float is ever held, so Get&lt;float&gt; works but any other type, such as
        /// Vector2, throws InvalidCastException in this stub; Unity reads the control as the
        /// requested type.
        /// </summary>
        public T Get<T>() where T : struct
        {
            return (T)(object)value;
        }
    }

    public class InputActionAsset
    {
        public string name { get; private set; }
        public List<InputActionMap> actionMaps { get; } = new List<InputActionMap>();

        /// <summary>
        /// Searches every map for a bare action name, ignoring case; unlike Unity's indexer, a
        /// "map/action" path or an action id is not split or resolved here.
        /// </summary>
        public InputAction this[string actionName]
        {
            get
            {
                foreach (InputActionMap map in actionMaps)
                {
                    InputAction action = map.actions.Find(a => string.Equals(a.name, actionName, StringComparison.OrdinalIgnoreCase));
                    if (action != null)
                    {
                        return action;
                    }
                }
                throw new KeyNotFoundException("No action named " + actionName);
            }
        }

        public static InputActionAsset FromJson(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            InputActionAsset asset = new InputActionAsset { name = Text(doc.RootElement, "name") };
            foreach (JsonElement m in doc.RootElement.GetProperty("maps").EnumerateArray())
            {
                InputActionMap map = new InputActionMap { name = Text(m, "name") };
                asset.actionMaps.Add(map);
                foreach (JsonElement a in m.GetProperty("actions").EnumerateArray())
                {
                    map.actions.Add(new InputAction
                    {
                        name = Text(a, "name"),
                        type = Enum.Parse<InputActionType>(Text(a, "type")),
                        initialStateCheck = a.TryGetProperty("initialStateCheck", out JsonElement check) && check.GetBoolean()
                    });
                }
                InputBinding composite = null;
                foreach (JsonElement b in m.GetProperty("bindings").EnumerateArray())
                {
                    InputBinding binding = new InputBinding
                    {
                        name = Text(b, "name"),
                        path = Text(b, "path"),
                        groups = Text(b, "groups"),
                        isComposite = Flag(b, "isComposite")
                    };
                    binding.WithProcessor(Text(b, "processors"));
                    if (Flag(b, "isPartOfComposite"))
                    {
                        composite.parts.Add(binding);
                        continue;
                    }
                    composite = binding.isComposite ? binding : null;
                    map.actions.Find(x => x.name == Text(b, "action")).bindings.Add(binding);
                }
            }
            return asset;
        }

        private static string Text(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) ? v.GetString() ?? "" : "";
        }

        private static bool Flag(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement v) && v.GetBoolean();
        }
    }

    public class InputActionMap
    {
        public string name { get; internal set; }
        public List<InputAction> actions { get; } = new List<InputAction>();

        public override string ToString()
        {
            return name;
        }
    }

    public class InputAction
    {
        public string name { get; internal set; }
        public InputActionType type { get; internal set; }
        internal bool initialStateCheck;
        public List<InputBinding> bindings { get; } = new List<InputBinding>();

        public InputBinding AddBinding(string path)
        {
            InputBinding binding = new InputBinding { path = path };
            bindings.Add(binding);
            return binding;
        }

        internal float Read(string scheme)
        {
            float best = 0f;
            foreach (InputBinding binding in bindings)
            {
                float v = binding.Read(scheme, out bool counts);
                if (counts && Math.Abs(v) > Math.Abs(best))
                {
                    best = v;
                }
            }
            return best;
        }
    }

    public class InputBinding
    {
        public string name { get; internal set; } = "";
        public string path { get; internal set; } = "";
        public string groups { get; internal set; } = "";
        public bool isComposite { get; internal set; }
        internal List<InputBinding> parts = new List<InputBinding>();
        private readonly List<(string name, Dictionary<string, float> args)> steps = new List<(string, Dictionary<string, float>)>();

        public InputBinding WithGroup(string group)
        {
            groups = groups.Length == 0 ? group : groups + ";" + group;
            return this;
        }

        public InputBinding WithProcessor(string processor)
        {
            if (string.IsNullOrEmpty(processor))
            {
                return this;
            }
            int depth = 0, start = 0;
            for (int i = 0; i <= processor.Length; i++)
            {
                char c = i < processor.Length ? processor[i] : ',';
                depth += c == '(' ? 1 : c == ')' ? -1 : 0;
                if (c != ',' || depth > 0)
                {
                    continue;
                }
                string[] step = processor.Substring(start, i - start).Trim().TrimEnd(')').Split('(');
                Dictionary<string, float> args = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
                foreach (string arg in step.Length > 1 ? step[1].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                {
                    string[] kv = arg.Split('=');
                    args[kv[0].Trim()] = float.Parse(kv[1], CultureInfo.InvariantCulture);
                }
                steps.Add((step[0].Trim().ToLowerInvariant(), args));
                start = i + 1;
            }
            return this;
        }

        internal bool InGroup(string scheme)
        {
            return scheme == null || groups.Length == 0
                || groups.Split(';').Any(g => string.Equals(g.Trim(), scheme, StringComparison.OrdinalIgnoreCase));
        }

        internal float Read(string scheme, out bool counts)
        {
            float v;
            if (isComposite)
            {
                // Composites are read only as a one-dimensional axis: a part named positive adds
                // and every other part subtracts, so Unity's 2D and 3D vector composites are not
                // modelled.
                float positive = 0f, negative = 0f;
                counts = false;
                foreach (InputBinding part in parts.Where(p => p.InGroup(scheme)))
                {
                    counts = true;
                    float pv = part.Read(scheme, out _);
                    if (string.Equals(part.name, "positive", StringComparison.OrdinalIgnoreCase))
                    {
                        positive = Math.Max(positive, pv);
                    }
                    else
                    {
                        negative = Math.Max(negative, pv);
                    }
                }
                v = positive - negative;
            }
            else
            {
                counts = InGroup(scheme);
                v = InputDevices.Read(path);
            }
            // Only normalize, clamp, axisDeadzone and invert change the value; any other processor
            // name is stored and then skipped, where Unity would also apply processors such as
            // scale.
            foreach ((string step, Dictionary<string, float> args) in steps)
            {
                // An axisDeadzone without min or max uses 0 and 1 here, while Unity falls back to
                // the project's default deadzone settings (0.125 and 0.925 unless changed).
                float min = args.GetValueOrDefault("min", 0f), max = args.GetValueOrDefault("max", 1f);
                if (step == "normalize")
                {
                    float zero = args.GetValueOrDefault("zero", min);
                    v = zero <= min ? (v - min) / (max - min) : v >= zero ? (v - zero) / (max - zero) : (v - zero) / (zero - min);
                }
                else if (step == "clamp")
                {
                    v = Math.Clamp(v, min, max);
                }
                else if (step == "axisdeadzone")
                {
                    float a = Math.Abs(v);
                    v = a < min ? 0f : Math.Sign(v) * Math.Min(1f, (a - min) / (max - min));
                }
                else if (step == "invert")
                {
                    v = -v;
                }
            }
            return v;
        }
    }

    public class InputDevice
    {
        internal readonly Dictionary<string, float> controls = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        internal virtual bool Matches(string layout)
        {
            return string.Equals(GetType().Name, layout, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Always gives a device in this stub, and Mouse.current below does too, while Unity's
        /// Keyboard.current and Mouse.current are null when no such device is connected.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();

        internal override bool Matches(string layout)
        {
            return base.Matches(layout) || string.Equals(layout, "Pointer", StringComparison.OrdinalIgnoreCase);
        }
    }

    public class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> list = new List<Gamepad>();
        public static IReadOnlyList<Gamepad> all => list;
    }

    public class Joystick : InputDevice
    {
        internal static readonly List<Joystick> list = new List<Joystick>();
        public static IReadOnlyList<Joystick> all => list;
    }

    internal static class InputDevices
    {
        private static IEnumerable<InputDevice> Find(string path, out string control)
        {
            int end = path.IndexOf('>');
            string layout = path.StartsWith("<") && end > 0 ? path.Substring(1, end - 1) : "";
            control = path.Substring(end + 1).TrimStart('/');
            return new InputDevice[] { Keyboard.current, Mouse.current }.Concat(Gamepad.list).Concat(Joystick.list).Where(d => d.Matches(layout)).ToList();
        }

        internal static float Read(string path)
        {
            float best = 0f;
            foreach (InputDevice device in Find(path, out string control))
            {
                float v = device.controls.GetValueOrDefault(control);
                best = Math.Abs(v) > Math.Abs(best) ? v : best;
            }
            return best;
        }

        internal static void SetControl(string path, float value)
        {
            IEnumerable<InputDevice> devices = Find(path, out string control);
            if (!devices.Any())
            {
                throw new ArgumentException("No input device for " + path);
            }
            foreach (InputDevice device in devices)
            {
                device.controls[control] = value;
            }
        }

        internal static void AddGamepad()
        {
            Gamepad.list.Add(new Gamepad());
        }

        internal static void AddJoystick()
        {
            Joystick.list.Add(new Joystick());
        }

        internal static void Reset()
        {
            Gamepad.list.Clear();
            Joystick.list.Clear();
            Keyboard.current.controls.Clear();
            Mouse.current.controls.Clear();
        }
    }

    public struct InputUser
    {
        private readonly PlayerInput owner;

        internal InputUser(PlayerInput owner)
        {
            this.owner = owner;
        }

        public void ActivateControlScheme(string scheme)
        {
            owner.SetScheme(scheme);
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        private InputActionAsset asset;
        private InputActionMap map;
        private string scheme;
        private Dictionary<InputAction, float> last = new Dictionary<InputAction, float>();

        public InputActionAsset actions
        {
            get => asset;
            set => asset = value;
        }

        public InputActionMap currentActionMap => map;
        public string currentControlScheme => scheme;
        public InputUser user => new InputUser(this);

        public void SwitchCurrentActionMap(string mapName)
        {
            InputActionMap found = asset?.actionMaps.Find(m => string.Equals(m.name, mapName, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                Debug.LogWarning("No action map named " + mapName);
                return;
            }
            map = found;
            Rebase();
        }

        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            // The devices argument is ignored; Unity also pairs the given devices with the
            // player's user.
            SetScheme(controlScheme);
        }

        internal void SetScheme(string controlScheme)
        {
            scheme = controlScheme;
            Rebase();
        }

        private void Rebase()
        {
            foreach (InputAction action in map?.actions ?? new List<InputAction>())
            {
                // Only the JSON flag turns on an initial state check here. Unity also does one for
                // every Value action. So here, a Value action that is already held when the map or
                // scheme switches is taken as the baseline and is not reported until it changes.
                if (!action.initialStateCheck)
                {
                    last[action] = action.Read(scheme);
                }
            }
        }

        internal static void ProcessFrame()
        {
            foreach (GameObject go in Engine.SceneObjects().ToList())
            {
                foreach (PlayerInput input in go.components.OfType<PlayerInput>().ToList())
                {
                    input.Process();
                }
            }
        }

        private void Process()
        {
            InputActionMap running = map;
            foreach (InputAction action in running?.actions ?? new List<InputAction>())
            {
                if (this == null || !enabled || !gameObject.activeInHierarchy || map != running)
                {
                    return;
                }
                float v = action.Read(scheme);
                last.TryGetValue(action, out float old);
                last[action] = v;
                if (action.type == InputActionType.Button ? v >= 0.5f && old < 0.5f : v != old)
                {
                    Engine.Send(gameObject, "On" + action.name.Replace(" ", ""), new InputValue(v));
                }
            }
        }
    }
}
