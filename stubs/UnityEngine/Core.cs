// Stand-in for the Unity engine (UnityEngine): a plain replacement written from what the game calls, so the game's code runs without Unity.
// This file: the frame loop the host drives (EngineLoop), coroutines, Time, Input, Application, Debug and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameStep = 1f / 60f;
        public static Action<string> Print = Console.WriteLine;
        public static string DataDir = "save";
        static string resourcesRoot;
        public static string ResourcesRoot { get => resourcesRoot ??= FindResources(); set => resourcesRoot = value; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> pending = new List<Object>();
        internal static double now;
        internal static int frame;

        public static IReadOnlyList<GameObject> AllObjects => objects;

        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return null;
        }

        public static void Step()
        {
            frame++;
            // Every frame advances by the fixed FrameStep times timeScale, unlike Unity, where
            // deltaTime is the measured length of the last frame.
            Time.deltaTime = FrameStep * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            Input.Advance();
            var snap = comps.ToArray();
            foreach (var c in snap)
                if (c is Behaviour b && b.awoken && !b.started && c.Live) { b.started = true; b.EngineStart(); }
            foreach (var c in snap)
                if (c.Live && (!(c is Behaviour b) || b.started)) c.EngineUpdate();
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.lastFrame == frame) continue;
                if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
                if (Ready(r)) { r.lastFrame = frame; Resume(r); }
            }
            routines.RemoveAll(r => r.done);
            Flush();
        }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); comps.Clear(); routines.Clear(); pending.Clear();
            now = 0; frame = 0;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1f;
            Input.Reset();
            PlayerPrefs.Forget();
        }

        // Called after a GameObject's own active flag or parent changed: wakes or puts to sleep what changed state.
        internal static void Propagate(GameObject g, bool was)
        {
            bool on = g.activeInHierarchy;
            if (on != was) Walk(g, on);
        }

        internal static void Walk(GameObject g, bool on)
        {
            if (g.destroyed || g.activeInHierarchy != on) return;
            foreach (var c in g.comps.ToArray())
                if (!c.destroyed && g.activeInHierarchy == on) { if (on) c.EngineActivate(); else c.EngineDeactivate(); }
            foreach (var ch in g.tr.children.ToArray()) if (ch.go.self) Walk(ch.go, on);
        }

        internal static void QueueDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !o.destroyed && !pending.Contains(o)) pending.Add(o);
        }

        static void Flush()
        {
            while (pending.Count > 0)
            {
                var list = pending.ToArray();
                pending.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            comps.RemoveAll(c => c.destroyed);
        }

        /// <summary>
        /// Destroying a Transform does nothing here. Unity also refuses it but logs an error.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                bool active = g.activeInHierarchy;
                g.tr.parentT?.children.Remove(g.tr);
                g.tr.parentT = null;
                Kill(g, active);
            }
            else if (o is Transform) { }
            else if (o is Component c)
            {
                if (c.go.activeInHierarchy) c.EngineDeactivate();
                c.EngineDestroy();
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g, bool active)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c.destroyed) continue;
                if (active) c.EngineDeactivate();
                c.EngineDestroy();
                c.destroyed = true;
            }
            foreach (var ch in g.tr.children.ToArray()) Kill(ch.go, active && ch.go.self);
            g.destroyed = true;
            objects.Remove(g);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Print("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, lastFrame = frame };
            c.stack.Push(routine);
            routines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (var r in routines) if (ReferenceEquals(r.owner, owner)) r.done = true;
        }

        static readonly object nextFrame = new object();

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return now >= c.until - 1e-6;
                case Coroutine k: return k.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the coroutine until it yields something to wait for; a yielded IEnumerator runs nested, at once.
        static void Resume(Coroutine c)
        {
            c.wait = null;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch { c.done = true; throw; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (var r in routines.ToArray()) if (r.wait == c && !r.done) { r.lastFrame = frame; Resume(r); }
                    return;
                }
                switch (top.Current)
                {
                    case IEnumerator e: c.stack.Push(e); continue;
                    case Coroutine k when k.done: continue;
                    case WaitForSeconds w: c.until = now + w.seconds; c.wait = w; return;
                    case null: c.wait = nextFrame; return;
                    default: c.wait = top.Current; return;
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int lastFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => Done;
        /// <summary>
        /// Every operation counts as finished at once here, so a yield on one resumes on the next
        /// frame. In Unity, isDone stays false until the work ends.
        /// </summary>
        internal virtual bool Done => true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static Vector2? next;
        static bool down;
        static Vector2 pos;
        static TouchPhase phase;

        // The host's finger: a position while it touches the screen, null once released; read from the next Step on.
        public static void SetFinger(Vector2? position) => next = position;

        internal static void Advance()
        {
            if (next.HasValue)
            {
                var p = next.Value;
                // Only Began, Moved and Stationary are ever set here, and a released touch simply
                // disappears, unlike Unity, which first reports it with phase Ended.
                phase = !down ? TouchPhase.Began : p != pos ? TouchPhase.Moved : TouchPhase.Stationary;
                pos = p;
                down = true;
            }
            else down = false;
        }

        internal static void Reset() { next = null; down = false; pos = Vector2.zero; }

        public static int touchCount => down ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (!down || index != 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = pos, phase = phase, fingerId = 0 };
        }
        /// <summary>
        /// Only button 0 can be down here, and it follows the single finger. Unity reads the real
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static Vector3 mousePosition => new Vector3(pos.x, pos.y, 0f);
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub. Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;
        /// <summary>
        /// Only prints the URL here, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.Print("open " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Print(message == null ? "Null" : message.ToString());
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }
}
