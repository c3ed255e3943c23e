// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase (runtime listeners only, no persistent calls).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        // Removes every registration of the same target and method.
        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            m_Calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }

        // A snapshot, so listeners may add or remove listeners while the event runs.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
