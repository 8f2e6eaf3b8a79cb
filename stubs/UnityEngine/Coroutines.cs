// Stand-in for Unity coroutines and yield instructions, resumed by Engine.Step in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    /// <summary>
    /// This derives from YieldInstruction here, and the coroutine times it from the moment it is
    /// yielded. In Unity, WaitForSecondsRealtime is a CustomYieldInstruction with keepWaiting and
    /// waitTime.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object wait;
        long waitTick;
        int waitFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(Phase phase)
        {
            if (waitTick >= Engine.tick) return false;   // only phases that began after the yield
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Engine.frameCount > waitFrame && Time.timeD >= resumeAt - 1e-5;
                case WaitForSecondsRealtime _: return phase == Phase.Update && Engine.frameCount > waitFrame && Time.realtime >= resumeAt - 1e-5;
                case Coroutine c: return phase == Phase.Update && c.done;
                case CustomYieldInstruction y: return phase == Phase.Update && !y.keepWaiting;
                default: return phase == Phase.Update && Engine.frameCount > waitFrame;
            }
        }

        // runs the routine (and nested enumerators) to its next yield
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && current is not CustomYieldInstruction) { stack.Push(nested); continue; }
                wait = current; waitTick = Engine.tick; waitFrame = Engine.frameCount;
                if (current is WaitForSeconds w) resumeAt = Time.timeD + w.seconds;
                if (current is WaitForSecondsRealtime r) resumeAt = Time.realtime + r.seconds;
                return;
            }
        }
    }
}
