// Stand-in for Unity's MonoBehaviour, Coroutine and the yield instructions (UnityEngine.CoreModule): coroutines driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutines.Wait wait;
        internal double until;
        internal int frame;
        internal Coroutine waitingOn;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        double until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                // The end time is taken from Time.realtimeNow, a stored clock value in this stub,
                // so the wait follows that value rather than real elapsed time as Unity's
                // WaitForSecondsRealtime does.
                if (until < 0) until = Time.realtimeNow + waitTime;
                if (Time.realtimeNow + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    internal static class Coroutines
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Fixed, Coroutine }
        static List<Coroutine> running = new List<Coroutine>();


        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || owner.destroyed || owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.wait = Wait.None;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                c.frame = Time.frameCount;
                if (y == null) { c.wait = Wait.Frame; return; }
                if (y is WaitForSeconds ws) { c.wait = Wait.Seconds; c.until = Time.timeNow + ws.seconds; return; }
                if (y is WaitForEndOfFrame) { c.wait = Wait.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { c.wait = Wait.Fixed; return; }
                if (y is Coroutine co)
                {
                    if (co.done) continue;
                    c.wait = Wait.Coroutine;
                    c.waitingOn = co;
                    co.waiters.Add(c);
                    return;
                }
                if (y is IEnumerator e) { c.stack.Push(e); continue; }
                c.wait = Wait.Frame;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            foreach (var w in c.waiters.ToArray())
                if (!w.done && w.waitingOn == c) { w.waitingOn = null; Step(w); }
            c.waiters.Clear();
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null) c.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running) if (c.owner == (object)owner) c.done = true;
        }

        // Resumes the coroutines waiting for the given kind of point in the frame.
        internal static void Resume(Wait kind)
        {
            running.RemoveAll(c => c.done);
            foreach (var c in running.ToArray())
            {
                if (c.done || c.wait != kind) continue;
                if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                switch (kind)
                {
                    case Wait.Frame: ready = Time.frameCount > c.frame; break;
                    case Wait.Seconds: ready = Time.frameCount > c.frame && Time.timeNow + 1e-6 >= c.until; break;
                    default: ready = true; break;
                }
                if (ready) Step(c);
            }
        }

        internal static void Reset()
        {
            foreach (var c in running) c.done = true;
            running.Clear();
        }
    }
}
