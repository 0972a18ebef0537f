// Stand-in for the Unity engine (UI, events, event system, TextMeshPro text): written for this project from its callers; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is EventSystem es && es.enabled)
                        {
                            return es;
                        }
                    }
                }
                return null;
            }
        }
    }

    // What hands the user's pointer and keys to the event system; without one, no UI control gets the user's input.
    public abstract class BaseInputModule : MonoBehaviour
    {
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : UnityEngine.EventSystems.BaseInputModule
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Canvas : Behaviour
    {
    }

    // Finds the canvas's controls under the user's pointer; without one, the canvas's controls get no clicks.
    public class GraphicRaycaster : MonoBehaviour
    {
    }

    public class Slider : MonoBehaviour
    {
        private float current;
        private float min;
        private float max = 1;
        private bool whole;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float minValue
        {
            get => min;
            set { min = value; Set(current); }
        }

        public float maxValue
        {
            get => max;
            set { max = value; Set(current); }
        }

        public bool wholeNumbers
        {
            get => whole;
            set { whole = value; Set(current); }
        }

        public float value
        {
            get => current;
            set => Set(value);
        }

        private void Set(float v)
        {
            v = Mathf.Clamp(v, min, Mathf.Max(min, max));
            if (whole)
            {
                v = Mathf.Round(v);
            }
            if (v == current)
            {
                return;
            }
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Toggle : MonoBehaviour
    {
        private bool on = true;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (value == on)
                {
                    return;
                }
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text { get; set; }

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        private int current;
        private List<OptionData> optionList = new List<OptionData>();

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public List<OptionData> options
        {
            get => optionList;
            set { optionList = value ?? new List<OptionData>(); current = Clamp(current); }
        }

        public int value
        {
            get => current;
            set
            {
                value = Clamp(value);
                if (value == current)
                {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        private int Clamp(int v) => optionList.Count == 0 ? 0 : Mathf.Clamp(v, 0, optionList.Count - 1);

        public void ClearOptions()
        {
            optionList.Clear();
            current = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts)
            {
                optionList.Add(new OptionData(t));
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        private string content = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();

        public string text
        {
            get => content;
            set
            {
                value ??= "";
                if (value == content)
                {
                    return;
                }
                content = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Unity's InputField has no such public method, and its onEndEdit fires when the user ends
        /// editing. Here the host calls it: the text is set, which fires onValueChanged only on a
        /// change, and then onEndEdit always fires.
        /// </summary>
        public void SubmitEdit(string text)
        {
            this.text = text;
            onEndEdit.Invoke(content);
        }
    }

    // A scene's button: the host presses it for the user (no script calls it).
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace TMPro
{
    using UnityEngine.UI;

    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
