// Stand-in for the Unity player loop: the host (UnityPlayer, test runner) calls Engine.Step() once per 1/60 s frame.
// Messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...) are found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static int frameCount;
        public static bool developmentBuild;
        public static bool logToConsole = true;                 // Debug.Log* also print to standard output
        public static string dataPath = Environment.GetEnvironmentVariable("SHOPKEEPER_DATA") ?? Path.GetFullPath("UserData");

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();   // awoken, live, in creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static long tick;                                                            // counts resume phases

        public static void Step()
        {
            frameCount++;
            SceneManager.ProcessPending();
            Time.Advance();
            RunStarts();
            while (Time.TakeFixedStep())
            {
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Resume(Coroutine.Phase.Fixed);
                Time.inFixedStep = false;
            }
            Device.NewFrame();
            RunStarts();
            Broadcast("Update");
            Resume(Coroutine.Phase.Update);
            Broadcast("LateUpdate");
            Resume(Coroutine.Phase.EndOfFrame);
            ProcessDestroy();
        }

        public static void Reset()
        {
            pendingDestroy.Clear();
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear();
            Resources.ClearCache();
            SceneManager.Reset();
            Time.Reset();
            frameCount = 0;
            Application.quitRequested = false;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.isLive);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            var active = LiveObjects().Where(g => g.activeInHierarchy).ToList();
            if (type == typeof(GameObject)) return active;
            return active.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.enabledCalled || b.destroyed) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabledCalled && !b.destroyed) Call(b, message);
        }

        static void Resume(Coroutine.Phase phase)
        {
            tick++;
            foreach (var co in coroutines.ToArray()) if (!co.done && co.Ready(phase)) co.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        static void ProcessDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Compact();
        }

        // drops destroyed entries (DestroyNow only marks them)
        internal static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // calls a message; an exception is logged (LogType.Exception) and does not stop the frame
        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, b); return null; }
        }

        internal static void Send(MonoBehaviour b, string message, object arg) { if (!b.destroyed) Call(b, message, arg); }

        // ---- lifecycle ----
        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, Cloner.Concrete(t), lifecycle);
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            Cloner.InitSerialized(c);
            if (lifecycle && c is MonoBehaviour) Activate(go, false);
            return c;
        }

        // Awake + OnEnable for what became active in hierarchy
        internal static void Activate(GameObject go, bool recurse = true)
        {
            if (!go.isLive || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c is Animator a && a.enabled && !a.enabledCalled) { a.enabledCalled = true; a.Enter(a.entryState); }
                if (c is not MonoBehaviour b || b.destroyed) continue;
                if (!b.awoken) { b.awoken = true; behaviours.Add(b); Call(b, "Awake"); }
                if (b.enabled && !b.enabledCalled && !b.destroyed && go.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
            }
            if (recurse) foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) { (b as MonoBehaviour)?.StopAllCoroutines(); DisableBehaviour(b); }
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.isLive) Deactivate(go);
                var all = go.Walk(true).ToList();
                foreach (var b in all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                    if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored silently here; Unity logs an error and keeps
                // the component.
                if (c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines(); DisableBehaviour(b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }
}
