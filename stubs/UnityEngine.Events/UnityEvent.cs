// Stand-in for UnityEngine.Events.UnityEventBase / UnityEvent / UnityEvent<T0> (Unity engine): runtime listener lists,
// and the persistent calls a prefab wires in the inspector ("m_PersistentCalls": [{"m_Target": "./path", "m_MethodName": "M"}]).
using System;
using System.Collections.Generic;
using System.Reflection;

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

        [Serializable]
        public class PersistentCall
        {
            public GameObject m_Target;
            public string m_MethodName;
        }

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Calls the method of that name on the target object (e.g. SetActive) or else on the first of its components
        // that has one taking these arguments (or none), as the inspector wiring does.
        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null)
                {
                    continue;
                }
                var targets = new List<object> { call.m_Target };
                targets.AddRange(call.m_Target.GetComponents<Component>());
                foreach (var target in targets)
                {
                    var method = Find(target.GetType(), call.m_MethodName, args.Length)
                        ?? Find(target.GetType(), call.m_MethodName, 0);
                    if (method != null)
                    {
                        method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                        break;
                    }
                }
            }
        }

        static MethodInfo Find(Type type, string name, int parameters)
        {
            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (method.Name == name && method.GetParameters().Length == parameters)
                {
                    return method;
                }
            }
            return null;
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
            InvokePersistent();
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
            InvokePersistent(arg0);
            foreach (var call in GetCalls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
