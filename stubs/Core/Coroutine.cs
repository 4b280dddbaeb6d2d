// Stand-in for Unity's coroutines and yield instructions: nested IEnumerators, null, WaitForSeconds(Realtime),
// WaitForEndOfFrame, WaitForFixedUpdate, waiting on another Coroutine or an AsyncOperation.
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

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float waitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f) waitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < waitUntil) return true;
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wake { Frame, EndOfFrame }

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal bool done;
        internal Wake wake = Wake.Frame;
        float resumeAt = -1f;
        Coroutine waitingFor;
        AsyncOperation waitingOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); }

        /// <summary>True when the coroutine may resume now, at the given point of the frame.</summary>
        internal bool Ready(Wake point)
        {
            if (done || point != wake) return false;
            if (resumeAt >= 0f && Time.time < resumeAt) return false;
            if (waitingFor != null && !waitingFor.done) return false;
            if (waitingOp != null && !waitingOp.isDone) return false;
            return true;
        }

        /// <summary>Runs the coroutine until its next yield.</summary>
        internal void Step()
        {
            resumeAt = -1f;
            waitingFor = null;
            waitingOp = null;
            wake = Wake.Frame;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    World.Report(e);
                    Stop();
                    break;
                }
                if (done) break;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds wfs) resumeAt = Time.time + wfs.seconds;
                else if (y is WaitForEndOfFrame) wake = Wake.EndOfFrame;
                else if (y is Coroutine other) waitingFor = other;
                else if (y is AsyncOperation op) waitingOp = op;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
