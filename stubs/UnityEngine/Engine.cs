// Stand-in for the Unity engine, written from what the game's scripts call:
// the frame loop, levels, time, input, random numbers and the log. Engine is the
// part of the Unity player that no script sees; the start drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static TextWriter Out = Console.Out;
        internal static float time;
        static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int levelToLoad = -1;

        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wake; public int frame; }

        public static void AddLevel(string name, Action build) { levels.Add(new KeyValuePair<string, Action>(name, build)); }
        internal static int LevelIndex(string name) { return levels.FindIndex(l => l.Key == name); }

        // The active objects of the level, prefabs held as assets left out.
        public static GameObject[] Live() { return objects.Where(g => g.Live).ToArray(); }

        // Marks an object as an asset (a prefab): it is not part of the level.
        public static GameObject Asset(GameObject g) { g.asset = true; return g; }

        public static void Write(string line) { Out.WriteLine(line); }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue(type + "." + name, out m))
                methods[type + "." + name] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m;
        }

        internal static void Call(Component target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m != null) Run(target.GetType().Name + "." + name, () => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        static void Run(string where, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Write("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
            }
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            bool more = false;
            Run(r.owner.GetType().Name + " coroutine", () => more = r.steps.MoveNext());
            if (!more) return;
            var wait = r.steps.Current as WaitForSeconds;
            r.wake = time + (wait == null ? 0 : wait.seconds);
            r.frame = frame;
            routines.Add(r);
        }

        public static void Frame()
        {
            frame++;
            time += Step;
            foreach (var s in scripts.ToArray())
                if (!s.started && s.gameObject.Live) { s.started = true; Call(s, "Start"); }
            Physics2D.Step();
            foreach (var s in scripts.ToArray())
                if (s.started && s.gameObject.Live) Call(s, "Update");
            foreach (var r in routines.ToArray())
            {
                if (!r.owner.gameObject.InScene) routines.Remove(r);
                else if (r.frame < frame && r.wake <= time) Resume(r);
            }
            foreach (var g in toDestroy.ToArray()) Kill(g);
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
            scripts.RemoveAll(s => s.gameObject.destroyed);
            if (levelToLoad >= 0) Load(levelToLoad);
            Input.Next();
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
        }

        public static void Load(int index)
        {
            foreach (var g in objects) Kill(g);
            objects.Clear();
            scripts.Clear();
            routines.Clear();
            levelToLoad = -1;
            Write("Level loaded: " + levels[index].Key);
            levels[index].Value();
        }
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Engine.levelToLoad = index; }
        public static void LoadLevel(string name) { Engine.levelToLoad = Engine.LevelIndex(name); }
    }

    public static class Time
    {
        /// <summary>
        /// Always Engine.Step, 0.02 s, in this stub, unlike Unity, where deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.Step; } }
    }

    /// <summary>
    /// Only five keys exist in this stub; Unity's KeyCode has many more, with other values.
    /// </summary>
    public enum KeyCode { A, L, Q, R, Space }

    // Set from outside for the next frame; a button pressed in one frame is released in the next.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouseDown;
        static bool mouseUp;
        public static Vector3 mousePosition;

        public static bool anyKeyDown { get { return keys.Count > 0 || mouseDown; } }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        internal static void Next() { keys.Clear(); mouseUp = mouseDown; mouseDown = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(message.ToString()); }
        public static void LogError(object message) { Engine.Write("Error: " + message); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) { return generator.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns max, unlike Unity, whose float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Abs(float value) { return Math.Abs(value); }
    }

    // Reads the game's Resources folder, copied beside the program: a file is a sprite,
    // a folder a sheet of sprites in name order.
    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var files = Directory.Exists(full) ? Directory.GetFiles(full) : Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*");
            return files.OrderBy(f => f, StringComparer.Ordinal).Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }

        public static T Load<T>(string path) where T : Object, new() { return LoadAll<T>(path).FirstOrDefault(); }
    }
}
