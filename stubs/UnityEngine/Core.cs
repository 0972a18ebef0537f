// Stand-in for the Unity engine (object model, components, transforms, messages, coroutines): written for this project from its callers; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The bounds are discarded here; Unity's RangeAttribute keeps them in its public min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class MinAttribute : PropertyAttribute
    {
        public MinAttribute(float min)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// The text is discarded here; Unity's TooltipAttribute keeps it in its public tooltip
        /// field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type type)
        {
            m_Type0 = type;
        }
    }

    public class ExecuteAlways : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root of the whole hierarchy is moved even when a child or its component is
                // passed; Unity acts only on root objects and logs a warning for a child.
                go.transform.root.gameObject.ownScene = Engine.dontDestroyScene;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, null, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal SceneData ownScene;
        private bool active = true;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        internal SceneData scene => transform.parent != null ? transform.parent.gameObject.scene : ownScene;
        internal bool live => !destroyed && scene != null && scene.built;
        public bool activeInHierarchy => live && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownScene = Engine.building ?? Engine.activeScene;
            bool rect = components.Contains(typeof(RectTransform));
            AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return transform as RectTransform ?? Engine.SwapToRect(this);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = AddRaw(type);
            Engine.InitDefaults(c);
            if (activeInHierarchy)
            {
                Engine.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>();
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.Refresh(this);
            }
        }

        /// <summary>
        /// Only exact name matches are found; Unity also reads a name containing '/' as a path down
        /// the hierarchy, which this stub never does.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool on;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in t.children)
            {
                Collect(child, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.activeInHierarchy ? t.GetComponent<T>() : default;
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (value && gameObject.activeInHierarchy)
                {
                    Engine.Activate(this);
                }
                else if (!value)
                {
                    Engine.Deactivate(this);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int startFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The routine runs at once to its first yield even when the object is inactive; Unity
        /// refuses to start a coroutine on an inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, routine = routine, startFrame = Time.frameCount };
            if (Engine.Step(co))
            {
                Engine.coroutines.Add(co);
            }
            return co;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only world position and rotation are restored; localScale is left unchanged, whereas
            // Unity also adjusts the local scale so the world scale stays the same.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set
            {
                if (value.sqrMagnitude > 1e-12f)
                {
                    rotation = Quaternion.LookRotation(value);
                }
            }
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(up, value) * rotation;
        }

        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        /// <summary>
        /// Here the anchored position is just the local x and y; in Unity it is measured from the
        /// anchors, which this stub does not model.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The rect is always centred on the local origin, as for a pivot of (0.5, 0.5); Unity
        /// places it by the pivot, so other pivots give other x and y values.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool built;
        public bool loaded;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, built = true, loaded = true };
        internal static readonly SceneData prefabScene = new SceneData { name = "Prefabs", buildIndex = -1 };
        internal static SceneData activeScene = new SceneData { name = "Untitled", built = true, loaded = true };
        internal static SceneData building;
        internal static int errorCount;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => go.live && go.scene.loaded).ToArray();
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            MethodInfo m = Method(c.GetType(), name);
            int count = m == null ? 0 : m.GetParameters().Length;
            if (m == null || c.destroyed || count > args.Length)
            {
                return;
            }
            try
            {
                m.Invoke(c, count == args.Length ? args : args.Take(count).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Report(c.GetType().Name + "." + name, e.InnerException);
            }
        }

        // A script's exception is logged in one line and the game goes on.
        internal static void Report(string where, Exception e)
        {
            errorCount++;
            Console.Error.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        internal static void Send(GameObject go, string name, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                Call(c, name, args);
            }
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.on && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.on = true;
                Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.on)
            {
                c.on = false;
                Call(c, "OnDisable");
            }
            if (!c.gameObject.activeInHierarchy)
            {
                coroutines.RemoveAll(co => co.owner == c);
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Refresh(child.gameObject);
                }
            }
        }

        internal static RectTransform SwapToRect(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rt = new RectTransform { go = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            go.components[0] = rt;
            components[components.IndexOf(old)] = rt;
            rt.parent = old.parent;
            old.parent = null;
            foreach (Transform child in old.children.ToArray())
            {
                child.SetParent(rt, false);
            }
            return rt;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        private static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (own ? all && !f.IsNotSerialized : IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static void InitDefaults(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType(), false))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (t.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t == typeof(string))
                {
                    f.SetValue(c, "");
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t == typeof(AnimationCurve) || t.Namespace == "UnityEngine.Events")
                {
                    f.SetValue(c, Activator.CreateInstance(t));
                }
            }
        }

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            copy.ownScene = building ?? activeScene;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    foreach (FieldInfo f in Fields(from.GetType(), true))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
                    }
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            if (copy.activeInHierarchy)
            {
                Refresh(copy);
            }
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (t is RectTransform rt)
            {
                rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            }
            map[source.transform] = t;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = copy.AddRaw(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(t, false);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is IDictionary dict)
            {
                // A dictionary field is copied with its entries; Unity does not serialize
                // dictionaries, so its clone keeps what the field's initializer gives.
                return Activator.CreateInstance(value.GetType(), dict);
            }
            return value;
        }

        /// <summary>
        /// No branch sends OnDestroy; components get only OnDisable, while Unity also calls
        /// OnDestroy on destroyed behaviours that had been active.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Component c in go.transform.GetAll())
                {
                    Deactivate(c);
                }
                foreach (Component c in go.transform.GetAll())
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                    components.Remove(c);
                    objects.Remove(c.gameObject);
                    coroutines.RemoveAll(co => co.owner == c);
                }
                go.transform.parent = null;
            }
            else if (obj is Component comp)
            {
                Deactivate(comp);
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                components.Remove(comp);
                coroutines.RemoveAll(co => co.owner == comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static IEnumerable<Component> GetAll(this Transform t)
        {
            return t.gameObject.components.ToArray().Concat(t.children.ToArray().SelectMany(GetAll));
        }

        internal static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.started && c.on && !c.destroyed)
                {
                    Call(c, message);
                }
            }
        }

        internal static void RunStarts()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.started && c.on && !c.destroyed && c is MonoBehaviour)
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
        }

        internal static bool Step(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                return false;
            }
            // Only WaitForSeconds delays a resume; any other yielded value, a Coroutine included,
            // resumes on the next frame, whereas Unity waits for a yielded coroutine to finish.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            return true;
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.startFrame == Time.frameCount || Time.time < co.resumeAt || !coroutines.Contains(co))
                {
                    continue;
                }
                try
                {
                    if (!Step(co))
                    {
                        coroutines.Remove(co);
                    }
                }
                catch (Exception e)
                {
                    errorCount++;
                    coroutines.Remove(co);
                    Console.Error.WriteLine("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
                }
            }
        }

        internal static void ActivateScene(SceneData scene)
        {
            scene.built = true;
            foreach (GameObject go in objects.Where(o => o.scene == scene).ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        Activate(c);
                    }
                }
            }
        }

        internal static void Clear()
        {
            foreach (Component c in components)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            dontDestroyScene.loaded = true;
            activeScene = new SceneData { name = "Untitled", built = true, loaded = true };
            building = null;
            errorCount = 0;
        }
    }
}
