/*
 * Plain stand-in of the Unity engine's object model, frame loop and scene loading, written from
 * what src/ and the start call. The start (example/) plays the host: it hands SceneManager the
 * scene builders, loads a scene with Engine.Load, sets Input and runs frames with Engine.Frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Each component is a memberwise copy, so references inside the copy still point where
            // the original's did; Unity instead remaps references that point into the copied
            // hierarchy.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = source.Clone();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Enable();
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType);
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(g => g.Live).SelectMany(g => g.components).OfType<T>().ToArray();

        // Deferred to the end of the frame, as in Unity.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws when a tag is not defined.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !destroyed && !transform.root.gameObject.asset && activeInHierarchy;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            // While a scene is being built, Awake and OnEnable wait for Engine.Load, whereas Unity
            // runs them right away on an active object.
            if (!Engine.building) { Engine.Enable(c); }
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) { return; }
            activeSelf = value;
            // Deactivating calls no OnDisable here, unlike Unity.
            if (value && !Engine.building) { Enable(); }
        }

        // Awake (once) and OnEnable for every component of this object and its children.
        internal void Enable()
        {
            foreach (Component c in components.ToArray()) { Engine.Enable(c); }
            foreach (Transform child in transform) { child.gameObject.Enable(); }
        }

        internal GameObject Clone()
        {
            // Every cloned child also gets "(Clone)" added to its name, whereas Unity adds it only
            // to the root copy.
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1)) { copy.Attach(c.Copy()); }
            foreach (Transform child in transform) { child.gameObject.Clone().transform.SetParent(copy.transform, false); }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            if (c is MonoBehaviour m) { m.awoken = m.started = false; }
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it calls neither OnEnable nor OnDisable, as Unity's property
        /// does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.Advance(new Coroutine { owner = this, routine = routine });
            // Returns null where Unity returns a Coroutine object.
            return null;
        }

        public static void print(object message) => Debug.Log(message);

        // Calls Awake, OnEnable, Start or Update where the script has one, as Unity does.
        internal object Invoke(string method)
        {
            if (!messages.TryGetValue((GetType(), method), out MethodInfo m))
            {
                m = messages[(GetType(), method)] = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            return m?.Invoke(this, null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
        internal int frame;
        internal bool endOfFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s per frame, so time is frameCount / 60, whereas Unity's deltaTime varies
        /// from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }

    /// <summary>
    /// The host's side of the stand-in: loads scenes from the builders and runs the frame loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static bool building;

        /// <summary>
        /// A prefab: an asset that Instantiate copies, with no Awake, OnEnable, Start or Update.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        public static void Load(int buildIndex)
        {
            foreach (GameObject g in objects.ToArray()) { Kill(g); }
            routines.Clear();
            DG.Tweening.DOTween.active.Clear();
            SceneManager.active = buildIndex;
            building = true;
            SceneManager.builders[buildIndex]();
            building = false;
            foreach (GameObject g in objects.ToArray()) { g.components.ForEach(Enable); }
        }

        internal static void Enable(Component c)
        {
            if (!(c is MonoBehaviour m) || !m.gameObject.Live) { return; }
            if (!m.awoken)
            {
                m.awoken = true;
                m.Invoke("Awake");
            }
            if (m.enabled) { m.Invoke("OnEnable"); }
        }

        static IEnumerable<MonoBehaviour> Scripts() => objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour m in Scripts())
            {
                if (m.awoken && !m.started && m.enabled && m.gameObject.Live && !m.destroyed)
                {
                    m.started = true;
                    if (m.Invoke("Start") is IEnumerator routine) { m.StartCoroutine(routine); }
                }
            }
            foreach (MonoBehaviour m in Scripts())
            {
                if (m.started && m.enabled && m.gameObject.Live && !m.destroyed) { m.Invoke("Update"); }
            }
            foreach (Coroutine r in routines.Where(r => !r.endOfFrame && r.frame < Time.frameCount && Time.time >= r.wakeAt - 1e-4f).ToArray()) { Resume(r); }
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            Flush();
            foreach (Coroutine r in routines.Where(r => r.endOfFrame).ToArray()) { Resume(r); }
            Input.mouseDown = Input.mouseUp = false;
            Input.keyDown = KeyCode.None;
            if (SceneManager.requested >= 0)
            {
                int index = SceneManager.requested;
                SceneManager.requested = -1;
                Load(index);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) { Frame(); }
        }

        static void Resume(Coroutine r)
        {
            routines.Remove(r);
            if (!r.owner.destroyed) { Advance(r); }
        }

        internal static void Advance(Coroutine r)
        {
            if (!r.routine.MoveNext()) { return; }
            r.frame = Time.frameCount;
            r.endOfFrame = r.routine.Current is WaitForEndOfFrame;
            // Only WaitForSeconds and WaitForEndOfFrame are understood; anything else yielded, a
            // nested coroutine included, just waits one frame, whereas Unity waits for a nested
            // coroutine to finish.
            r.wakeAt = r.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch) { Kill(o); }
            }
        }

        static void Kill(Object o)
        {
            // Nothing killed here gets OnDisable or OnDestroy, unlike Unity.
            if (o == null) { return; }
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) { Kill(child.gameObject); }
                g.components.ForEach(c => c.destroyed = true);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// A per-user folder; the tests point it at a temporary one.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "blockpuzzle");
        public static bool isEditor => false;
        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>
    /// Kept in a file under persistentDataPath, so the preferences last from one start to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (file != path)
                {
                    file = path;
                    prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>
    /// Set by the host for one frame at a time.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseHeld, mouseUp;
        public static KeyCode keyDown;

        /// <summary>
        /// Only button 0 is ever reported.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen, whatever the display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene builders by build index, handed in by the host.
        /// </summary>
        public static Action[] builders;
        internal static int active, requested = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int buildIndex) => requested = buildIndex;
        /// <summary>
        /// Like LoadScene it only records the index for the end of the frame, whereas Unity's async
        /// load returns an AsyncOperation and continues over several frames.
        /// </summary>
        public static void LoadSceneAsync(int buildIndex) => requested = buildIndex;
    }
}
