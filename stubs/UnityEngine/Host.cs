// A stand-in for the Unity host that lets the scripts run here: the frame loop, time, input, screen and console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's own part, which Unity does and the scripts never call: build and run the scene one frame at a time.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        internal static readonly List<Component> pending = new List<Component>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loaded;
        static float fixedTime;

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>The scene's objects, inactive ones included.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Empties the scene and sets time, input and screen back, before another scene is built.</summary>
        public static void Clear()
        {
            objects.Clear(); assets.Clear(); pending.Clear(); destroys.Clear(); keys.Clear(); axes.Clear();
            loaded = quitRequested = false; fixedTime = 0;
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = Time.fixedDeltaTime;
            Screen.width = 1280; Screen.height = 720;
            Physics.touching.Clear();
            Camera.onPreCull = null;
        }

        /// <summary>Marks an object as a prefab asset: it stays out of the frame loop and only its copies join the scene.</summary>
        public static void MarkAsset(GameObject prefab)
        {
            foreach (GameObject g in prefab.transform.Tree())
            {
                objects.Remove(g);
                pending.RemoveAll(c => c.gameObject == g);
            }
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>Holds an input axis at a value until it is changed.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void Register(GameObject g) => objects.Add(g);

        /// <summary>Runs one frame of frameTime seconds, with a physics step for each Time.fixedDeltaTime that has come due.</summary>
        public static void Step(float frameTime = 0.02f)
        {
            if (!loaded)
            {
                loaded = true;
                foreach (ScriptableObject asset in assets.ToList()) { WakeAsset(asset); }
                for (int i = 0; i < pending.Count; i++) { if (pending[i].gameObject.activeInHierarchy) { Wake(pending[i]); } }
                pending.Clear();
            }
            Time.unscaledDeltaTime = frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            for (fixedTime += Time.timeScale > 0 ? frameTime : 0; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                SendAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameTime * Time.timeScale;
            SendAll("Update");
            foreach (MonoBehaviour b in Live().Where(b => b.GetComponent<Animator>() != null)) { Send(b, "OnAnimatorIK", 0); }
            SendAll("LateUpdate");
            foreach (Camera c in Object.FindObjectsOfType<Camera>().Where(c => c.enabled)) { Camera.onPreCull?.Invoke(c); }
            foreach (Object o in destroys.ToList()) { Remove(o); }
            destroys.Clear();
            keys.Clear();
        }

        static List<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();

        static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Live()) { if (b.isActiveAndEnabled && !b.destroyed) { Send(b, message); } }
        }

        /// <summary>Calls a message on a behaviour by name, as Unity does, private methods included.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = Message(c.GetType(), message, args.Length);
            if (m == null && message == "OnAnimatorIK") { m = Message(c.GetType(), message, 0); args = new object[0]; }
            if (m == null) { return; }
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static MethodInfo Message(Type type, string name, int count)
        {
            if (!messages.TryGetValue((type, name + count), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
                }
                messages[(type, name + count)] = m;
            }
            return m;
        }

        internal static void Wake(GameObject g)
        {
            foreach (GameObject o in g.transform.Tree().Where(o => o.activeInHierarchy).ToList())
            {
                foreach (Component c in o.components.ToList()) { if (!c.awoken) { Wake(c); } }
            }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            if (c is MonoBehaviour)
            {
                Serializer.Fill(c);
                Send(c, "Awake");
                if (((Behaviour)c).enabled) { Send(c, "OnEnable"); }
            }
            else { c.OnWake(); }
        }

        internal static void WakeAsset(ScriptableObject asset)
        {
            Serializer.Fill(asset);
            MethodInfo awake = Message(asset.GetType(), "Awake", 0);
            awake?.Invoke(asset, null);
        }

        static void Remove(Object o)
        {
            if (o is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject d in g.transform.Tree().ToList())
                {
                    objects.Remove(d);
                    foreach (Component c in d.components) { c.destroyed = true; }
                    d.destroyed = true;
                }
            }
            else
            {
                if (o is Component c) { c.gameObject.components.Remove(c); }
                o.destroyed = true;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; } = 0.02f;
        /// <summary>
        /// A fixed 0.02 that scripts cannot change in this stub, unlike Unity, where fixedDeltaTime
        /// can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only a few keys exist in this stub, and their numbers do not match Unity's KeyCode values.
    /// </summary>
    public enum KeyCode { Space, LeftControl, Q, Escape, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set in this stub, unlike Unity, where both are read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Application
    {
        /// <summary>
        /// Only raises Host.quitRequested in this stub, unlike Unity, which closes the running
        /// player.
        /// </summary>
        public static void Quit() { Host.quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        // Lines drawn in the editor's scene view only.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Drawn in the editor's scene view only.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
