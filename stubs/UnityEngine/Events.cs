// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners
// (AddListener/RemoveListener/Invoke). A listener that throws is logged and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected static void Run(Action call)
        {
            try { call(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> m_Calls = new List<UnityAction>();
        /// <summary>
        /// This UnityEvent has no RemoveListener or RemoveAllListeners, unlike Unity's, so a
        /// listener added here stays for the event's lifetime.
        /// </summary>
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) Run(() => a()); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_Calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) Run(() => a(arg0)); }
    }
}
