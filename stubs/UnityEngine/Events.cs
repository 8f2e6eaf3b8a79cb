// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and persistent
// (prefab-serialized) listeners; persistent ones come from prefab descriptions and are copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        internal void Invoke(object[] args)
        {
            if (target == null) return;
            MethodInfo m = null;
            for (var t = target.GetType(); m == null && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && (x.GetParameters().Length == 0 || x.GetParameters().Length == args.Length));
            if (m == null) throw new MissingMethodException(target.GetType().Name, methodName);
            UnityEventBase.Unwrap(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : args));
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() => persistentCalls.Count;
        public void RemoveAllListeners() => listeners.Clear();
        internal void AddPersistentListener(Object target, string methodName) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        /// <summary>
        /// Only the last matching registration is removed here, so a delegate added twice needs two
        /// removals. Unity's RemoveListener drops every runtime listener with the same target and
        /// method.
        /// </summary>
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        protected void Raise(params object[] args)
        {
            foreach (var call in persistentCalls.ToArray()) call.Invoke(args);
            foreach (var d in listeners.ToArray()) Unwrap(() => d.DynamicInvoke(args));
        }
        internal static void Unwrap(Func<object> call)
        {
            try { call(); } catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Raise();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Raise(arg0, arg1);
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise(arg0, arg1, arg2);
    }
}
