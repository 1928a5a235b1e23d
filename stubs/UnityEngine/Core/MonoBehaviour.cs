// Stand-in for Unity's MonoBehaviour, Coroutine and the yield instructions (UnityEngine.CoreModule): coroutines and Invoke driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
        public void Invoke(string methodName, float time) { Coroutines.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Coroutines.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Coroutines.IsInvoking(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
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
                if (until < 0) until = Time.realtimeNow + waitTime;
                if (Time.realtimeNow + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    internal static class Coroutines
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Fixed, Coroutine }
        static List<Coroutine> running = new List<Coroutine>();

        class Invocation { public MonoBehaviour target; public string method; public double at; public float repeat; }
        static List<Invocation> invokes = new List<Invocation>();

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

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running) if (!c.done && c.owner == (object)owner && c.routine == routine) c.done = true;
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

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.timeNow + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (Time.timeNow + 1e-6 < i.at) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                var mi = Messages.Find(i.target.GetType(), i.method);
                if (mi != null) Messages.Invoke(mi, i.target, null);
                else Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void Reset()
        {
            foreach (var c in running) c.done = true;
            running.Clear();
            invokes.Clear();
        }
    }
}
