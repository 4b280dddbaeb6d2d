// Stand-in for Unity's UnityEvent / UnityAction (UnityEngine.Events): holds runtime listeners and calls them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listener list shared by every UnityEvent. The scene builders add the inspector's
    /// persistent calls as runtime listeners, so there is no separate persistent list.</summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) listeners.Add(call);
        }

        /// <summary>Calls each listener present when Invoke starts. A listener whose target is a
        /// destroyed Unity Object is skipped, and one that throws is logged with
        /// Debug.LogException (through the core's World.Report) while the rest still run.</summary>
        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                Object unityTarget = d.Target as Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null) continue;
                try
                {
                    call(d);
                }
                catch (Exception e)
                {
                    // Logged with Debug.LogException and kept in Host.Exceptions.
                    World.Report(e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
    }
}
