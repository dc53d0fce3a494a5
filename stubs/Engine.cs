// The engine stand-in's own host API, not Unity's: Engine runs the frame loop, holds keys, loads
// scenes, serves registered assets and resets, so that a host (the example, the tests) can play the
// engine's part. Beside it, stand-ins for Unity's Time, Input, KeyCode, Application, PlayerPrefs
// and Resources, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each frame runs in a fixed order: pending Awake and Start calls, one FixedUpdate pass and a
    /// physics step (both skipped at timeScale 0), Update, due coroutines, LateUpdate, then the
    /// clock advance and any scene load asked for during the frame. Unlike Unity, FixedUpdate runs
    /// exactly once per frame with a 0.02 s step, rather than as many times as elapsed time calls
    /// for.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        internal static readonly List<string> scenes = new List<string>();
        internal static string sceneName = "", pendingScene;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int frameCount;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wakeTime;
            public int frame;
        }

        /// <summary>Adds a scene to the build list, with the builder that makes its objects.</summary>
        public static void AddScene(string name, Action build = null)
        {
            if (!scenes.Contains(name))
                scenes.Add(name);
            builders[name] = build;
        }

        /// <summary>Loads a scene at once, as a load at the end of a frame does.</summary>
        public static void Open(string name)
        {
            foreach (var gameObject in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Destroy(gameObject);
            if (!scenes.Contains(name))
                scenes.Add(name);
            sceneName = name;
            if (builders.TryGetValue(name, out var build))
                build?.Invoke();
        }

        /// <summary>Makes a prefab that Resources.Load returns under path; it leaves the scene.</summary>
        public static void Register(string path, GameObject prefab)
        {
            foreach (var part in Tree(prefab))
                objects.Remove(part);
            assets[path] = prefab;
        }

        internal static GameObject Asset(string path)
        {
            if (!assets.TryGetValue(path, out var asset))
                Register(path, asset = new GameObject(path));
            return asset;
        }

        public static void Hold(KeyCode key)
        {
            held.Add(key);
            pressed.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
                released.Add(key);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - Step / 2; t += Step)
                Frame();
        }

        public static void Frame()
        {
            StartNew();
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics2D.Step();
            }
            Each("Update");
            foreach (var routine in routines.ToList())
                if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame < frameCount && Time.time + 1e-4f >= routine.wakeTime)
                    Advance(routine);
            Each("LateUpdate");
            Time.time += Time.deltaTime;
            frameCount++;
            pressed.Clear();
            released.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Open(name);
            }
        }

        public static void Reset()
        {
            foreach (var gameObject in objects.Concat(assets.Values).ToList())
                Destroy(gameObject);
            objects.Clear();
            assets.Clear();
            builders.Clear();
            scenes.Clear();
            routines.Clear();
            held.Clear();
            pressed.Clear();
            released.Clear();
            Physics2D.contacts.Clear();
            PlayerPrefs.values.Clear();
            sceneName = "";
            pendingScene = null;
            Time.time = 0;
            Time.timeScale = 1;
        }

        // Awake for every behaviour new or newly active, then Start for the enabled ones; again
        // while those calls make more.
        static void StartNew()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var behaviour in Behaviours().Where(b => !b.awoken))
                    if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.awoken = any = true;
                        Call(behaviour, "Awake");
                    }
                foreach (var behaviour in Behaviours().Where(b => !b.started && b.awoken))
                    if (!behaviour.destroyed && behaviour.isActiveAndEnabled)
                    {
                        behaviour.started = any = true;
                        Call(behaviour, "Start");
                    }
            }
        }

        static void Each(string method)
        {
            foreach (var behaviour in Behaviours())
                if (!behaviour.destroyed && behaviour.started && behaviour.isActiveAndEnabled)
                    Call(behaviour, method);
        }

        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>();

        internal static List<T> Live<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) =>
            Advance(new Routine { owner = owner, body = body });

        static void Advance(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext())
                    return;
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                return;
            }
            routine.frame = frameCount;
            routine.wakeTime = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            routines.Add(routine);
        }

        internal static IEnumerator Repeat(MonoBehaviour owner, string method, float delay, float rate)
        {
            yield return new WaitForSeconds(delay);
            while (true)
            {
                Call(owner, method);
                yield return new WaitForSeconds(rate);
            }
        }

        // Calls a method by name, whatever its visibility, as Unity's messages do.
        internal static void Call(MonoBehaviour behaviour, string name, params object[] arguments)
        {
            var key = (behaviour.GetType(), name, arguments.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= arguments.Length)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                methods[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments.Take(method.GetParameters().Length).ToArray(), null);
            }
            catch (Exception exception)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.Log(exception);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>
        /// Takes effect at once: the object and its children leave the scene and compare equal to
        /// null right away, where Unity's Destroy waits until the end of the current frame.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var part in Tree(gameObject).ToList())
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                    objects.Remove(part);
                }
                gameObject.transform.Attach(null);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        // A new scene object with copies of the original's components, field values and children.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.Attach(parent);
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var clone = component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.Step * timeScale;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only these keys exist here, and their numeric values do not match Unity's KeyCode numbering.
    /// </summary>
    public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow, E, M, Q, R, S, W }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.released.Contains(key);
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.sceneName;
        public static int loadedLevel => Engine.scenes.IndexOf(Engine.sceneName);

        /// <summary>
        /// A name that was never added is opened as an empty scene and added to the list, where
        /// Unity refuses a scene that is not in the build.
        /// </summary>
        public static void LoadLevel(string name) => Engine.pendingScene = name;

        public static void LoadLevel(int index)
        {
            if (index >= 0 && index < Engine.scenes.Count)
                Engine.pendingScene = Engine.scenes[index];
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory until Reset clears them; Unity's PlayerPrefs are saved to
        /// disk and last between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Resources
    {
        // A registered prefab, or for art that is not shipped a blank placeholder named after path.
        public static T Load<T>(string path) where T : Object
        {
            // Never null for an unknown path, unlike Unity's Resources.Load, which returns null;
            // asking for a component that the placeholder lacks gives null.
            var asset = Engine.Asset(path);
            return asset is T whole ? whole : asset.GetComponent<T>();
        }
    }
}
