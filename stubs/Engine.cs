// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, behaviours,
// and the player's loop (Engine): scenes built by methods the start hands in, frames, coroutines, keys and a printed screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.Dead) && (b is null || b.Dead);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Only GameObjects can be copied here: a component passed in throws, whereas Unity clones
        /// that component's object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, (original as GameObject).transform.position, (original as GameObject).transform.rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var map = new Dictionary<Object, Object>();
            GameObject copy = (original as GameObject).CopyTree(null, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<MonoBehaviour>())
                c.Remap(map);
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        internal object CloneMembers() => MemberwiseClone();

        /// <summary>
        /// Only GameObjects can be destroyed here, and no OnDestroy is called; Unity also destroys
        /// single components and calls OnDestroy on each script.
        /// </summary>
        public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        // as in Unity, a RectTransform among the types takes the place of the Transform
        public GameObject(string name, params Type[] types) {
            this.name = name;
            Engine.objects.Add(this);
            Type place = types.FirstOrDefault(t => t.IsSubclassOf(typeof(Transform))) ?? typeof(Transform);
            Attach((Component)Activator.CreateInstance(place));
            foreach (Type t in types.Where(t => t != place))
                Attach((Component)Activator.CreateInstance(t));
            if (!Engine.building)
                Engine.Wake(this);
        }

        GameObject() => Engine.objects.Add(this);

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject { name = name, tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            foreach (Component c in components) {
                var cc = (Component)c.CloneMembers();
                cc.awoken = cc.started = false;
                map[c] = cc;
                copy.Attach(cc);
            }
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in transform.children)
                child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }

        T Attach<T>(T c) where T : Component {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t) {
                transform = t;
                t.children = new List<Transform>();
                t.parentTransform = null;
            }
            return c;
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = Attach(new T());
            if (!Engine.building)
                Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity, which calls them on the object's
        /// scripts when it is shown or hidden.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
            if (value && !Engine.building)
                Engine.Wake(this);
        }

        /// <summary>
        /// Only an exact name matches here; Unity also takes a path such as parent/child.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value = null) {
            if (!Engine.Send(this, methodName, value == null ? new object[0] : new[] { value }))
                Console.WriteLine($"SendMessage {methodName} has no receiver on {name}");
        }

        internal void Kill() {
            if (destroyed)
                return;
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Kill();
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        internal override bool Dead => gameObject.destroyed;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // what the object shows on the printed screen, or null
        internal virtual string Shows => null;
    }

    public class Behaviour : Component {
        /// <summary>
        /// This is a plain field here, so switching it calls no OnEnable or OnDisable, as Unity's
        /// enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, steps = routine });
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));

        public void StopAllCoroutines() {
            foreach (var r in Engine.routines.Where(r => r.owner == this && !r.invoke))
                r.over = true;
        }

        public void Invoke(string methodName, float time) => Engine.Run(new Engine.Routine { owner = this, steps = Later(methodName, time), invoke = true });

        IEnumerator Later(string methodName, float time) {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }

        public static void print(object message) => Console.WriteLine(message);

        // fields that point inside the instantiated original point at the copy's own parts
        internal void Remap(Dictionary<Object, Object> map) {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out Object copy))
                        f.SetValue(this, copy);
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void SetParent(Transform newParent) {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public class RectTransform : Transform { }

    public record WaitForSeconds(float seconds);

    public class AsyncOperation {
        public float progress { get; internal set; }
    }

    public static class Time {
        public static float deltaTime, timeScale = 1f, time;
    }

    public enum KeyCode { Escape }

    public static class Input {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed == key;
    }

    public static class Application {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName => Engine.Scenes[loadedLevel].name;

        public static void LoadLevel(int index) => (Engine.loading, Engine.async) = (index, null);

        public static AsyncOperation LoadLevelAsync(int index) {
            Engine.loading = index;
            return Engine.async = new AsyncOperation();
        }

        public static void Quit() {
            Engine.quit = true;
            Console.WriteLine("quit");
        }

        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    // The Unity player's loop, driven by the start.
    public static class Engine {
        public const float FrameTime = 0.02f;
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static bool building;
        internal static int loading = -1;
        internal static AsyncOperation async;
        internal static KeyCode? pressed;
        internal static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public bool invoke, over;
            public float wait;
            public int frame;
        }

        // removes all but the objects kept across loads, builds the scene, then wakes it
        public static void Load(int level) {
            loading = -1;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                o.Kill();
            Application.loadedLevel = level;
            building = true;
            try {
                Scenes[level].build();
            } finally {
                building = false;
            }
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList()) {
                Wake(o);
                if (o.kept)
                    Send(o, "OnLevelWasLoaded", level);
            }
        }

        internal static void Wake(GameObject o) {
            if (!o.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in o.transform.children.ToList())
                Wake(child.gameObject);
        }

        static bool Live(MonoBehaviour b) => b.enabled && !b.Dead && b.gameObject.activeInHierarchy;

        public static void Frame() {
            Time.deltaTime = FrameTime * Time.timeScale;
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Live(b))) {
                b.started = true;
                Call(b, "Start");
            }
            // FixedUpdate runs exactly once in each frame where time moves here; Unity runs it on
            // its own fixed step, so zero or several times a frame.
            if (Time.timeScale > 0) {
                foreach (MonoBehaviour b in behaviours.Where(b => b.started && Live(b)))
                    Call(b, "FixedUpdate");
                Physics.Step();
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Live(b)))
                Call(b, "Update");
            foreach (Routine r in routines.ToList()) {
                if (r.owner.Dead || !r.owner.gameObject.activeInHierarchy)
                    r.over = true;
                if (!r.over && r.frame != frame && (r.wait -= Time.deltaTime) <= 0)
                    Step(r);
            }
            routines.RemoveAll(r => r.over);
            Time.time += Time.deltaTime;
            frame++;
            foreach (GameObject o in doomed.ToList())
                o.Kill();
            doomed.Clear();
            // An async load finishes on the fourth frame after it starts, as progress climbs 0.25
            // a frame; in Unity, progress follows the real loading.
            if (loading >= 0 && (async == null || (async.progress += 0.25f) >= 1f))
                Load(loading);
        }

        internal static void Run(Routine r) {
            r.frame = frame;
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r) {
            try {
                if (!r.steps.MoveNext())
                    r.over = true;
                else
                    r.wait = r.steps.Current is WaitForSeconds w ? w.seconds : 0f;
            } catch (Exception e) {
                r.over = true;
                Console.WriteLine(e);
            }
        }

        static MethodInfo Find(MonoBehaviour b, string name, int count) {
            var key = (b.GetType(), name, count);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
            return m;
        }

        // calls a script's method, private ones too; an exception is printed and the frame goes on
        internal static object Call(MonoBehaviour b, string name, params object[] args) {
            try {
                return Find(b, name, args.Length)?.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        internal static bool Send(GameObject o, string name, params object[] args) {
            var receivers = o.components.OfType<MonoBehaviour>().Where(b => Find(b, name, args.Length) != null).ToList();
            foreach (MonoBehaviour b in receivers)
                Call(b, name, args);
            return receivers.Count > 0;
        }

        public static void Press(KeyCode key) {
            pressed = key;
            Frame();
            pressed = null;
        }

        public static void Wait(float seconds) {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !quit; i--)
                Frame();
        }

        // prints the active objects that hold more than a transform: where they are and what they show
        public static void Look() {
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy && o.components.Count > 1))
                Console.WriteLine($"{o.name} {o.transform.position} {string.Join(", ", o.components.Select(c => c.Shows).Where(s => s != null))}");
        }
    }
}
