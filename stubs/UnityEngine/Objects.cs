// Stand-in for the Unity engine (UnityEngine): a plain replacement written from what the game calls, so the game's code runs without Unity.
// This file: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour and the copying done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the object tree: each game object owns a list of components headed by its transform,
    /// activation and enabling run the Behaviour callbacks through the engine loop, and Instantiate
    /// copies a game object's whole subtree, remapping references that point inside it.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);
        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true;
        public int layer;

        GameObject(string name, bool bare) { this.name = name; EngineLoop.objects.Add(this); }
        internal static GameObject Bare(string name) => new GameObject(name, true);
        public GameObject(string name = "New Game Object", params Type[] components) : this(name, true)
        {
            SetTransform(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

        internal void SetTransform(Transform t)
        {
            t.go = this;
            if (comps.Count > 0 && comps[0] is Transform) comps[0] = t; else comps.Insert(0, t);
            tr = t;
        }

        internal void Attach(Component c) { c.go = this; comps.Add(c); EngineLoop.comps.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return SwapTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            if (c.WantsRect) SwapTransform(typeof(RectTransform));
            Attach(c);
            if (activeInHierarchy) c.EngineActivate();
            return c;
        }

        // A UI object gets a RectTransform in place of its plain Transform, keeping its place in the hierarchy.
        Transform SwapTransform(Type type)
        {
            if (type.IsInstanceOfType(tr)) return tr;
            var old = tr;
            var n = (Transform)Activator.CreateInstance(type, true);
            n.localPosition = old.localPosition; n.localScale = old.localScale; n.localEulerAngles = old.localEulerAngles;
            n.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = n;
            foreach (var ch in old.children) { ch.parentT = n; n.children.Add(ch); }
            old.children.Clear();
            SetTransform(n);
            old.destroyed = true;
            return n;
        }

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            bool was = activeInHierarchy;
            self = value;
            EngineLoop.Propagate(this, was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (!c.destroyed && c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (g.destroyed || (!inactive && !g.activeInHierarchy)) return;
            foreach (var c in g.comps) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var ch in g.tr.children) Collect(ch.go, inactive, list);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        internal virtual bool WantsRect => false;
        internal bool Live => !destroyed && go != null && go.activeInHierarchy && (!(this is Behaviour b) || b.enabled);
        internal virtual void EngineActivate() { }
        internal virtual void EngineDeactivate() { }
        internal virtual void EngineStart() { }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineDestroy() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Stored as set, while Unity keeps the rotation as a quaternion, so -90 set there reads
        /// back as 270 but stays -90 here.
        /// </summary>
        public Vector3 localEulerAngles { get; set; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var a = p; a != null; a = a.parentT) if (ReferenceEquals(a, this)) return;
            Vector3 world = position;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            EngineLoop.Propagate(go, was);
        }

        // World position is translation only: the parent's world position plus the local one.
        public Vector3 position
        {
            // Unity also applies each parent's rotation and scale to the world position.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        /// <summary>
        /// Fixed at +Z whatever the rotation; in Unity it turns with the transform.
        /// </summary>
        public Vector3 forward => new Vector3(0f, 0f, 1f);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class Behaviour : Component
    {
        internal bool en = true, awoken, started, enableCalled;
        public bool enabled
        {
            get => en;
            set
            {
                if (en == value) return;
                en = value;
                if (awoken && !destroyed && go != null && go.activeInHierarchy) { if (value) DoEnable(); else DoDisable(); }
            }
        }
        internal override void EngineActivate()
        {
            if (!awoken) { awoken = true; OnAwake(); }
            if (en && !destroyed && go.activeInHierarchy) DoEnable();
        }
        internal override void EngineDeactivate() => DoDisable();
        void DoEnable() { if (enableCalled) return; enableCalled = true; OnEnabled(); }
        void DoDisable() { if (!enableCalled) return; enableCalled = false; OnDisabled(); }
        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

        // The messages (Awake, Start, Update...) are found by name on the concrete type or its bases, public or not.
        void Send(string message)
        {
            var type = GetType();
            if (!found.TryGetValue((type, message), out var mi))
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                    mi = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                found[(type, message)] = mi;
            }
            if (mi == null) return;
            object r;
            // An exception thrown by a message is rethrown to the caller with its original stack,
            // while Unity logs such exceptions and goes on with the frame.
            try { r = mi.Invoke(this, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            // Any message that returns an IEnumerator, Awake and Update included, is started as a
            // coroutine; Unity does this only for some messages, such as Start.
            if (r is IEnumerator routine) StartCoroutine(routine);
        }

        internal override void OnAwake() => Send("Awake");
        internal override void OnEnabled() => Send("OnEnable");
        internal override void OnDisabled() => Send("OnDisable");
        internal override void EngineStart() => Send("Start");
        internal override void EngineUpdate() => Send("Update");
        internal override void EngineDeactivate() { base.EngineDeactivate(); StopAllCoroutines(); }
        internal override void EngineDestroy() { StopAllCoroutines(); if (awoken) Send("OnDestroy"); }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => EngineLoop.StopRoutines(this);
    }

    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            // An object with no game object behind it becomes a new default instance carrying only
            // the name, while Unity's Instantiate also copies its serialized fields.
            if (src == null) { var copy = (Object)Activator.CreateInstance(original.GetType(), true); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Build(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component c) Copy(c, (Component)pair.Value, map);
            if (root.self) EngineLoop.Walk(root, true);
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var g = GameObject.Bare(src.name);
            g.layer = src.layer; g.self = src.self;
            map[src] = g;
            var t = (Transform)Activator.CreateInstance(src.tr.GetType(), true);
            t.localPosition = src.tr.localPosition; t.localScale = src.tr.localScale; t.localEulerAngles = src.tr.localEulerAngles;
            g.SetTransform(t);
            map[src.tr] = t;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var ch in src.tr.children)
            {
                if (ch.go.destroyed) continue;
                var cg = Build(ch.go, map);
                cg.tr.parentT = t;
                t.children.Add(cg.tr);
            }
            return g;
        }

        static void Copy(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).en = b.en;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // All instance fields are copied, private ones included, unless marked
                    // NonSerialized or holding a delegate; Unity copies only serialized fields, so
                    // a private field without SerializeField keeps its initial value there but is
                    // copied here.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Point(object v, Dictionary<object, object> map) => v is Object && map.TryGetValue(v, out var m) ? m : v;

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object _: return Point(v, map);
                case UnityEventBase e: return e.Copy();
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType && a.Rank == 1)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Point(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Point(x, map));
                    return nl;
                default: return v;
            }
        }
    }
}
