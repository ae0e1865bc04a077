// Stand-in of the Unity engine, not the engine itself: the player loop (scene start, frames,
// scene loads), time, logging, cursor, quitting and PlayerPrefs. Engine is the host's side: the
// host builds a scene's objects when asked, runs frames and reports collisions and triggers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static string pendingScene;
        private static float fixedTime;
        private static bool started;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Every line the engine printed since the last Reset.</summary>
        public static readonly List<string> Output = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Back to a fresh start: no scene, time 0, nothing pressed, PlayerPrefs read again.</summary>
        public static void Reset()
        {
            Unload();
            Output.Clear();
            pendingScene = null;
            ActiveScene = "";
            QuitRequested = false;
            Time.Reset();
            fixedTime = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            RenderSettings.skybox = null;
            PlayerPrefs.Forget();
            VirtualDevice.Reset();
        }

        /// <summary>Opens the named scene at once: the old one goes, the host builds the new one, and it starts.</summary>
        public static void LoadScene(string name)
        {
            Unload();
            ActiveScene = name;
            Time.timeSinceLevelLoad = 0;
            Print("scene " + name);
            SceneBuilder(name);
            var all = Behaviours(objects);
            // Unlike Unity, which calls OnValidate only in the Editor, this stub calls it on every
            // script of each loaded scene before any Awake.
            foreach (var behaviour in all) Call(behaviour, "OnValidate");
            started = true;
            foreach (var behaviour in all) Wake(behaviour);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>One frame: input, Start, FixedUpdate steps, Update, then a requested scene load.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.unscaledDeltaTime = deltaTime;
            float scaled = deltaTime * Time.timeScale;
            Time.deltaTime = scaled;
            Time.time += scaled;
            Time.timeSinceLevelLoad += scaled;
            VirtualDevice.Update();
            foreach (var behaviour in Live())
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            fixedTime += scaled;
            Time.deltaTime = Time.fixedDeltaTime;
            // Fixed steps are not capped here, while Unity limits a frame's time with
            // Time.maximumDeltaTime, so a long deltaTime runs every fixed step it covers.
            for (; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
                foreach (var behaviour in Live()) Call(behaviour, "FixedUpdate");
            Time.deltaTime = scaled;
            foreach (var behaviour in Live()) Call(behaviour, "Update");
            if (pendingScene == null) return;
            string next = pendingScene;
            pendingScene = null;
            LoadScene(next);
        }

        /// <summary>Reports a collision between two objects; the normal is the one a sees, b gets its opposite.</summary>
        public static void Contact(string phase, GameObject a, GameObject b, Vector3? normal = null)
        {
            string message = "OnCollision" + char.ToUpper(phase[0]) + phase.Substring(1);
            Send(a, message, new Collision(a, b, normal));
            Send(b, message, new Collision(b, a, normal.HasValue ? -normal.Value : null));
        }

        /// <summary>Reports that two objects' colliders began or stopped overlapping.</summary>
        public static void Trigger(string phase, GameObject a, GameObject b)
        {
            string message = "OnTrigger" + char.ToUpper(phase[0]) + phase.Substring(1);
            Send(a, message, b.GetComponent<Collider>());
            Send(b, message, a.GetComponent<Collider>());
        }

        /// <summary>Finds an object of the scene by name, inactive ones too.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        public static IEnumerable<GameObject> Objects => objects.ToList();

        private static void Send(GameObject target, string message, object argument)
        {
            if (!target.activeInHierarchy) return;
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
                Call(behaviour, message, argument);
        }

        private static void Unload()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList()) Destroy(root);
            objects.Clear();
            started = false;
            FocusController.Reset();
        }

        /// <summary>
        /// Destruction happens at once here, and OnDestroy is never called, unlike Unity, which
        /// delays destruction until after the current frame's update loop and calls OnDestroy.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                if (component is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(obj is GameObject go) || go.destroyed) return;
            var subtree = go.transform.SelfAndDescendants().ToList();
            Switched(subtree.Where(t => t.gameObject.activeInHierarchy), Enumerable.Empty<Transform>());
            go.transform.SetParent(null, false);
            foreach (var t in subtree)
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        internal static void Added(Component component)
        {
            if (!started || !(component is MonoBehaviour behaviour)) return;
            Wake(behaviour);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mono) || !mono.awoken || !mono.gameObject.activeInHierarchy) return;
            Call(mono, mono.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Switched(IEnumerable<Transform> off, IEnumerable<Transform> on)
        {
            if (!started) return;
            foreach (var behaviour in Behaviours(off.Select(t => t.gameObject)))
                if (behaviour.awoken && behaviour.enabled) Call(behaviour, "OnDisable");
            foreach (var behaviour in Behaviours(on.Select(t => t.gameObject)))
            {
                if (!behaviour.awoken) Wake(behaviour);
                else if (behaviour.enabled) Call(behaviour, "OnEnable");
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || behaviour.destroyed || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
            if (behaviour.enabled) Call(behaviour, "OnEnable");
        }

        private static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from) =>
            from.ToList().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        private static IEnumerable<MonoBehaviour> Live() =>
            Behaviours(objects).Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);

        private static void Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            var method = FindMethod(behaviour.GetType(), name, args.Length);
            if (method != null) Invoke(behaviour, method, args);
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (methods.TryGetValue((type, name, parameterCount), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            return methods[(type, name, parameterCount)] = found;
        }

        internal static void Invoke(MonoBehaviour behaviour, MethodInfo method, object[] args)
        {
            // An exception thrown by a script leaves the frame or call at once, unlike Unity,
            // which logs it and goes on with the other scripts.
            try { method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = timeSinceLevelLoad = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message prints an empty line here, while Unity prints Null.
        /// </summary>
        public static void Log(object message) => Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture));

        // Nothing is drawn: the stand-in has no renderer.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public enum CursorLockMode { None, Locked, Confined }

    /// <summary>
    /// The stub only stores these values; Unity applies them to the system cursor.
    /// </summary>
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Nothing ends: the stub only sets QuitRequested and prints a line, where Unity closes the
        /// player and ignores the call in the Editor.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Print("quit");
        }
    }

    /// <summary>Floats kept in memory; Save writes them to FilePath, which a new start reads.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = "playerprefs.txt";
        private static Dictionary<string, float> values;

        private static Dictionary<string, float> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out float v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>
        /// Values reach the file only through Save; Unity also writes its preferences when the
        /// application quits.
        /// </summary>
        public static void Save() =>
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));

        internal static void Forget() => values = null;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity, whose
        /// float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is loaded after the current frame, as the host builds it.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.EventSystems
{
    // Declared so that scripts importing the namespace compile; nothing in it is used.
    public class EventSystem : MonoBehaviour { }
}
