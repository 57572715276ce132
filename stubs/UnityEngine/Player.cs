// Stand-in for the Unity player: the frame loop that the host calls, coroutines, time, input,
// PlayerPrefs, Resources and levels read from the JSON data files (see README), and the few
// engine components the game touches (SpriteRenderer, AudioSource).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Game seconds in one frame at time scale 1.</summary>
        public const float step = 0.02f;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<string> levelQueue = new List<string>();

        /// <summary>Empties the scene and resets time, input and randomness; PlayerPrefs are read again from their file.</summary>
        public static void Reset()
        {
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); levelQueue.Clear();
            Time.time = 0; Time.timeScale = 1;
            Input.down.Clear(); Input.mouseHeld = false;
            Application.hasQuit = false;
            Random.source = new System.Random(0);
            PlayerPrefs.values = null;
        }

        internal static IEnumerable<GameObject> All() { return roots.ToList().SelectMany(g => g.Tree()); }

        /// <summary>One frame: Start for new behaviours, Update, FixedUpdate (not while time is frozen),
        /// coroutines, then the frame's Destroys and level loads.</summary>
        public static void Frame()
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] live = All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
            // Only Start, Update and FixedUpdate are called. Awake, OnEnable and LateUpdate never
            // run here, unlike Unity.
            foreach (MonoBehaviour b in live.Where(b => !b.started))
                if (Alive(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (Alive(b)) Call(b, "Update");
            // FixedUpdate runs exactly once per frame, after Update and with the frame's
            // deltaTime. Unity calls it on its own fixed timestep, zero or more times per frame,
            // before Update.
            if (Time.timeScale > 0)
                foreach (MonoBehaviour b in live)
                    if (Alive(b)) Call(b, "FixedUpdate");
            foreach (Coroutine co in coroutines.ToList())
                if (coroutines.Contains(co) && Alive(co.owner) && co.Ready())
                    co.Step();
            Input.down.Clear();
            foreach (Object o in destroyQueue.ToList())
                Remove(o);
            destroyQueue.Clear();
            foreach (string level in levelQueue.ToList())
                Load(level);
            levelQueue.Clear();
        }

        /// <summary>Runs frames for this much game time, or as many frames while time is frozen.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < seconds / step; i++)
                Frame();
        }

        private static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        private static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An IEnumerator Start is invoked, but the returned enumerator is dropped, so its body
            // never runs; Unity would run it as a coroutine.
            if (m != null && m.GetParameters().Length == 0)
                m.Invoke(b, null);
        }

        private static void Remove(Object o)
        {
            var c = o as Component;
            if (c != null)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            if (g.destroyed)
                return;
            if (g.transform.parent != null)
                g.transform.parent.children.Remove(g.transform);
            roots.Remove(g);
            foreach (GameObject d in g.Tree())
            {
                d.destroyed = true;
                d.components.ForEach(x => x.destroyed = true);
            }
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        internal static void Load(string level)
        {
            JsonData data = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", level + ".json")));
            for (int i = 0; i < data.Count; i++)
                Build(data[i], null, true);
        }

        /// <summary>Builds an object of the data format: name, tag, active, position, components, children.</summary>
        internal static GameObject Build(JsonData d, Transform parent, bool inScene)
        {
            var g = new GameObject(inScene && parent == null) { name = (string)d["name"] };
            var keys = d.Keys;
            if (keys.Contains("tag")) g.tag = (string)d["tag"];
            if (keys.Contains("active")) g.SetActive((bool)d["active"]);
            if (keys.Contains("position")) g.transform.localPosition = (Vector3)Value(d["position"], typeof(Vector3));
            if (parent != null)
            {
                g.transform.parentTransform = parent;
                parent.children.Add(g.transform);
            }
            if (keys.Contains("components"))
                foreach (string type in d["components"].Keys)
                {
                    Type t = typeof(Player).Assembly.GetType(type) ?? typeof(Player).Assembly.GetType("UnityEngine." + type);
                    Component c = g.AddComponent(t);
                    foreach (string member in d["components"][type].Keys)
                    {
                        JsonData v = d["components"][type][member];
                        FieldInfo f = t.GetField(member);
                        if (f != null)
                            f.SetValue(c, Value(v, f.FieldType));
                        else
                            t.GetProperty(member).SetValue(c, Value(v, t.GetProperty(member).PropertyType));
                    }
                }
            if (keys.Contains("children"))
                for (int i = 0; i < d["children"].Count; i++)
                    Build(d["children"][i], g.transform, inScene);
            return g;
        }

        private static object Value(JsonData v, Type type)
        {
            if (v.IsArray)
            {
                var n = new float[3];
                for (int i = 0; i < v.Count; i++)
                    n[i] = (float)(double)Value(v[i], typeof(double));
                return type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n[2]);
            }
            if (v.IsBoolean) return (bool)v;
            if (v.IsString) return (string)v;
            object number = v.IsDouble ? (double)v : v.IsLong ? (long)v : (object)(int)v;
            return Convert.ChangeType(number, type);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready()
        {
            var wait = routine.Current as WaitForSeconds;
            var inner = routine.Current as Coroutine;
            return wait != null ? Time.time >= wait.until : inner == null || inner.done;
        }

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                Player.coroutines.Remove(this);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float until;
        /// <summary>
        /// The deadline is fixed when the object is made, so yielding the same instance again does
        /// not wait again. Unity times each yield from its own start.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        /// <summary>0 freezes game time, WaitForSeconds and FixedUpdate.</summary>
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    /// <summary>Set by the host: a key is down for the next frame; mouse button 0 is held until released.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool mouseHeld;
        public static void PressKey(KeyCode key) { down.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, while Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size here, while Unity reports the real display.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        public static bool hasQuit;
        public static void Quit() { hasQuit = true; }

        /// <summary>Replaces the scene with the level at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Player.roots.ForEach(Object.Destroy);
            LoadLevelAdditive(name);
        }

        public static void LoadLevelAdditive(string name) { Player.levelQueue.Add(name); }
    }

    /// <summary>Reads src/Resources/&lt;path&gt;.json; a loaded asset stays the same object.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            GameObject asset;
            if (!assets.TryGetValue(path, out asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                asset = File.Exists(file) ? Player.Build(JsonMapper.ToObject(File.ReadAllText(file)), null, false) : null;
                assets[path] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            var asset = (GameObject)Load(path);
            return asset == null ? null : asset is T ? asset as T : asset.GetComponent<T>();
        }

        public static Object[] LoadAll(string folder)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            if (!Directory.Exists(dir))
                return new Object[0];
            return Directory.GetFiles(dir, "*.json").OrderBy(f => f)
                .Select(f => Load(folder + "/" + Path.GetFileNameWithoutExtension(f))).ToArray();
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the working folder.</summary>
    public static class PlayerPrefs
    {
        private const string File = "PlayerPrefs.json";
        internal static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonMapper.ToObject<Dictionary<string, int>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, int>();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        /// <summary>
        /// Values reach the file only through Save. Unity also writes preferences on quit.
        /// </summary>
        public static void Save() { System.IO.File.WriteAllText(File, JsonMapper.ToJson(Values)); }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>There is no sound.</summary>
    public class AudioSource : Behaviour
    {
        public void Play() { }
    }
}
