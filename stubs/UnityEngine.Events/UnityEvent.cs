// Stand-in for UnityEngine.Events.UnityEventBase / UnityEvent / UnityEvent<T0> (Unity engine): runtime listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so an Instantiate copy starts with none (as in Unity).
        [NonSerialized]
        private List<Delegate> m_calls;

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            if (m_calls == null)
            {
                m_calls = new List<Delegate>();
            }
            m_calls.Add(call);
        }

        // A snapshot, so listeners added or removed during Invoke take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return m_calls == null ? Array.Empty<Delegate>() : m_calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (var call in GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
