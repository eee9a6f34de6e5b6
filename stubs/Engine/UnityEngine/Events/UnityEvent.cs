// Stand-in for the Unity engine: UnityEvent and UnityAction. Only runtime listeners exist;
// a listener that throws is logged and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> m_Listeners = new List<Delegate>();
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        /// <summary>
        /// Always 0 in this stub, which has no persistent listeners; in Unity this counts the
        /// listeners set up in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in m_Listeners.ToArray())
                Engine.Safe(() => d.DynamicInvoke(args.Length == 0 ? null : args));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void Invoke() { InvokeAll(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { m_Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(arg0, arg1); }
    }
}
