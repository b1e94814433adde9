// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines. Declares no message methods:
// the engine loop finds Awake/Start/Update... by reflection, as Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps message-state flags and the running coroutines. StartCoroutine refuses inactive or
    /// out-of-scene objects with an error log.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_onEnableSent;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            if ((object)m_gameObject == null || !m_gameObject.inScene || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in m_coroutines.ToArray())
                c.Stop();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
