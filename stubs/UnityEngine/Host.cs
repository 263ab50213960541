// Stand-in for the game engine (UnityEngine), not the engine: the player loop, coroutines, time,
// input, logging and the application, with the host's side (the native player around the scripts)
// in Host, which the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static Touch[] pendingTouches = new Touch[0];

        // What the engine tells the native side: log lines, reports (URL opened, camera device) and
        // the calls that reach the app's current activity.
        public static Action<string> log = line => { };
        public static Action<string, string> report = (what, value) => { };
        public static Action<string, object[]> android = (method, args) => { };
        // URL prefixes the host points elsewhere, such as a named service at this machine.
        public static readonly Dictionary<string, string> redirects = new Dictionary<string, string>();

        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }
        public static bool Busy { get { return coroutines.Count > 0; } }

        // An empty scene and a fresh engine and AR SDK, as when the player starts.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            redirects.Clear();
            Time.Reset();
            pendingTouches = Input.touches = new Touch[0];
            GUI.clicked = null;
            TrackerManager.Reset();
        }

        public static void Touch(float x, float y)
        {
            pendingTouches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
        }

        public static void Click(string label) { GUI.clicked = label; }

        // One frame: Start, Update, coroutines, OnGUI.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.touches = pendingTouches;
            pendingTouches = new Touch[0];
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList().Where(c => c.Ready)) c.Step();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started)) Call(b, "OnGUI");
            Input.touches = new Touch[0];
            GUI.clicked = null;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed);
        }

        internal static void Call(Component c, string method)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (m != null && !c.destroyed) Guard(() => m.Invoke(c, null));
        }

        // A script's exception is logged and the engine goes on, as the engine does.
        internal static void Guard(System.Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList()) c.End();
        }

        internal static void Ended(Coroutine c) { coroutines.Remove(c); }
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        object waitingFor;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (waitingFor is WWW www) return www.isDone;
                if (waitingFor is Coroutine other) return other.done;
                return Time.time >= resumeAt;
            }
        }

        internal void End()
        {
            done = true;
            Host.Ended(this);
        }

        // Runs to the next yield; a yielded IEnumerator runs to its end first.
        internal void Step()
        {
            while (!done)
            {
                if (owner.destroyed) { End(); return; }
                IEnumerator top = stack.Peek();
                bool more = false;
                Host.Guard(() => more = top.MoveNext());
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) End();
                    continue;
                }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = top.Current;
                resumeAt = Time.time + (waitingFor is WaitForSeconds w ? w.seconds : 0f);
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Simulated game time: it passes only as the host runs frames.
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class GUI
    {
        internal static string clicked;

        // True once, in the frame after the host clicked the button of that label.
        public static bool Button(Rect position, string text)
        {
            if (clicked != text) return false;
            clicked = null;
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.log(message + ""); }
        public static void LogError(object message) { Host.log("error: " + message); }
    }

    public enum RuntimePlatform { Desktop, Android }

    public enum ThreadPriority { Normal, Low }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Desktop;
        public static string persistentDataPath;
        public static string temporaryCachePath;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static void OpenURL(string url) { Host.report("OpenURL", url); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float value { get { return (float)random.NextDouble(); } }
    }

    public static class Resources
    {
        // Textures shipped with the scripts in their Resources folder.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(file) ? new Texture2D { name = path } : null;
        }

        public static void UnloadUnusedAssets() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
