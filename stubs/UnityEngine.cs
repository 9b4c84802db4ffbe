// Stand-in for the Unity engine's object model and player loop: objects, components, scripts and
// transforms, the frame loop with its messages, coroutines, Invoke and destroys, prefabs, scenes and
// the input device. Host is the stand-in's own: the start and the tests drive frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// A destroyed object counts as false and compares equal to null, as in Unity.
        /// </summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Clones the whole hierarchy: fields the serializer keeps are copied, lists and arrays
        /// copied anew, and references inside the hierarchy point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = original.CloneTree(null, copies);
            foreach (var pair in copies)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    foreach (FieldInfo f in Host.SerializedFields(c.GetType()))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(c), copies));
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Host.Wake(clone);
            return clone;
        }

        static object Remap(object value, Dictionary<object, object> copies)
        {
            if (value is Object && copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                Array copied = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copied.SetValue(Remap(array.GetValue(i), copies), i);
                }
                return copied;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copied = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copied.Add(Remap(item, copies));
                }
                return copied;
            }
            return value;
        }

        /// <summary>
        /// Takes effect at the end of the frame, once delay seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float delay = 0)
        {
            Host.destroys.Add((obj, Time.now + delay));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any object marks its root as kept. Unity's DontDestroyOnLoad works only on root
            // objects and their components, and warns otherwise.
            Transform t = (target as GameObject)?.transform ?? ((Component)target).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // This only flips the flag. No OnEnable or OnDisable runs, and a script first
            // activated here gets Awake only at the next Frame, whereas Unity sends these messages
            // during SetActive.
            active = value;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds what [RequireComponent] names first. Null lists, arrays, strings and UnityEvents
        /// that the serializer keeps get empty values, as Unity's serializer gives them.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!components.Any(r.type.IsInstanceOfType))
                {
                    AddComponent(r.type);
                }
            }
            // Unity runs Awake and OnEnable inside AddComponent on an active object. Here both
            // wait for the next Frame, which then runs Start in the same frame.
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            foreach (FieldInfo f in Host.SerializedFields(type))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (ft == typeof(string))
                {
                    f.SetValue(c, "");
                }
                else if (ft.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (typeof(IList).IsAssignableFrom(ft) || ft == typeof(Events.UnityEvent))
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object and its children, depth first.
        /// </summary>
        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.Adopt(parent);
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cc);
                copies[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform, copies);
            }
            return copy;
        }

        /// <summary>
        /// Takes this hierarchy out of the scene: destroyed, or kept aside as a prefab.
        /// </summary>
        internal void Leave(bool destroy)
        {
            foreach (GameObject g in Tree().ToList())
            {
                Host.objects.Remove(g);
                if (destroy)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Searches this object and its children that are active.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive parents are searched too, unlike Unity's GetComponentInParent, which skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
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
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string methodName;
        internal double resumeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine at once up to its first yield, as Unity does.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine };
            coroutines.Add(co);
            Host.Step(this, co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine co = StartCoroutine((IEnumerator)Host.Call(this, methodName));
            co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.RemoveAll(co => co.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(co => co.methodName == methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.now + time));
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => parentTransform;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Turns by angle degrees about an axis of its own.
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>
        /// Keeps its place in the world, as Unity's SetParent does by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            Adopt(newParent);
            position = p;
            rotation = r;
        }

        internal void Adopt(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float time => (float)now;
    }

    /// <summary>
    /// The host's part: Unity's player loop, one frame a call, and the scenes it can load.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static List<(MonoBehaviour b, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int frameCount;
        internal static int sceneToLoad = -1;
        internal static int activeScene;
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Registers the code that builds a scene's objects, as the scene file would hold them.
        /// </summary>
        public static void AddScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// One frame: wake what was built, Start, FixedUpdate and physics, Update, coroutines,
        /// Invokes, then the frame's destroys and scene load.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            frameCount++;
            Time.now += deltaTime;
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Input.NextFrame();
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Wake);
            List<MonoBehaviour> starting;
            while ((starting = Behaviours().Where(b => b.awake && !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in starting)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate runs exactly once a frame, with fixedDeltaTime equal to the frame's
            // deltaTime. Unity instead runs it zero or more times a frame on its own fixed step.
            Behaviours().ForEach(b => Send(b, "FixedUpdate"));
            Physics.Step();
            Behaviours().ForEach(b => Send(b, "Update"));
            // Coroutines of scripts on inactive objects keep stepping here. Unity stops a
            // GameObject's coroutines when the object is deactivated.
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                foreach (Coroutine co in b.coroutines.ToList())
                {
                    if (b.coroutines.Contains(co) && co.frame != frameCount && Time.now >= co.resumeAt - 1e-6)
                    {
                        Step(b, co);
                    }
                }
            }
            foreach (var due in invokes.Where(i => Time.now >= i.due - 1e-6).ToList())
            {
                invokes.Remove(due);
                if (due.b && due.b.gameObject.activeInHierarchy)
                {
                    Call(due.b, due.method);
                }
            }
            foreach (var due in destroys.Where(d => Time.now >= d.due - 1e-6).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.obj);
            }
            if (sceneToLoad >= 0)
            {
                LoadScene();
            }
        }

        public static void Frames(int count, float deltaTime = 0.02f)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>
        /// Clears every object, prefab, scene, key and network state, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(g => g.Leave(true));
            destroys.Clear();
            invokes.Clear();
            scenes.Clear();
            sceneToLoad = -1;
            activeScene = 0;
            Time.now = 0;
            Input.Reset();
            Resources.prefabs.Clear();
            Application.hasQuit = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Photon.Pun.PhotonNetwork.Reset();
        }

        /// <summary>
        /// Sets a field the way the scene file would, private [SerializeField] ones included.
        /// </summary>
        public static void SetField(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, All);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        /// <summary>
        /// The fields Unity's serializer keeps: public or [SerializeField].
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>
        /// Awake, then OnEnable, for each script not woken yet on an active object.
        /// </summary>
        internal static void Wake(GameObject root)
        {
            foreach (GameObject g in root.Tree().Where(g => g.activeInHierarchy && !g.destroyed))
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToList())
                {
                    b.awake = true;
                    Call(b, "Awake");
                    if (b.enabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
            }
        }

        /// <summary>
        /// Sends a message to every enabled script on the object.
        /// </summary>
        internal static void Send(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed).ToList())
            {
                Call(b, message, arg);
            }
        }

        static void Send(MonoBehaviour b, string message)
        {
            if (b && b.enabled && b.started && b.gameObject.activeInHierarchy)
            {
                Call(b, message);
            }
        }

        /// <summary>
        /// Calls a method found by name, private ones too; a script without it is skipped.
        /// </summary>
        internal static object Call(object target, string method, params object[] args)
        {
            var key = (target.GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                }
                methods[key] = m;
            }
            return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null resumes next frame, WaitForSeconds once the
        /// time has passed.
        /// </summary>
        internal static void Step(MonoBehaviour b, Coroutine co)
        {
            co.frame = frameCount;
            if (co.routine.MoveNext())
            {
                co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
            }
            else
            {
                b.coroutines.Remove(co);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent, unlike Unity, which calls both on the scripts
        /// it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                g.transform.Adopt(null);
                g.Leave(true);
            }
            else if (obj is Component c && c.gameObject.components.Remove(c))
            {
                c.destroyed = true;
            }
        }

        /// <summary>
        /// Destroys every object not kept with DontDestroyOnLoad, then builds the scene.
        /// </summary>
        static void LoadScene()
        {
            activeScene = sceneToLoad;
            sceneToLoad = -1;
            objects.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(DestroyNow);
            scenes[activeScene]();
            objects.Where(g => g.transform.parent == null).ToList().ForEach(Wake);
        }
    }

    /// <summary>
    /// The keyboard, mouse and touch screen; the host presses and releases keys between frames.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];

        public static void Press(KeyCode key)
        {
            held.Add(key);
            pressed.Add(key);
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            released.Add(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] newTouches)
        {
            touches = newTouches;
        }

        internal static void NextFrame()
        {
            down = pressed;
            up = released;
            pressed = new HashSet<KeyCode>();
            released = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
            touches = new Touch[0];
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// An axis reads only what SetAxis stored, and 0 otherwise. Held keys such as W don't move
        /// Vertical and there is no smoothing, unlike Unity's default input axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public enum KeyCode { None, Alpha1, Alpha2, A, C, D, E, H, N, P, R, S, V, W, X, Y, Space, Return, Escape, LeftShift, Mouse0, Mouse1 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>
    /// The prefabs the host puts aside, found by name; they stay out of the scene.
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static void Add(GameObject prefab)
        {
            prefab.Leave(false);
            prefabs[prefab.name] = prefab;
        }

        public static GameObject Load(string path) => prefabs.TryGetValue(path, out GameObject p) ? p : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>
    /// Loads at the end of the frame, through the builders the host registered.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            // An index with no registered builder throws KeyNotFoundException at the end of the
            // frame, whereas Unity logs an error.
            Host.sceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };
    }
}
