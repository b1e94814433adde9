// Stand-in for OEPFramework.LoopBehaviour (OEPFramework): a plain object that runs actions in engine loops until dropped.
using System;
using System.Collections.Generic;

namespace OEPFramework
{
    public abstract class LoopBehaviour
    {
        private readonly List<KeyValuePair<int, EngineLoopManager.Entry>> m_entries = new List<KeyValuePair<int, EngineLoopManager.Entry>>();

        public bool isDropped { get; private set; }

        // Runs action on every EngineLoopManager.Execute(loop) until Drop.
        public void LoopOn(int loop, Action action)
        {
            if (isDropped)
                throw new InvalidOperationException(GetType().Name + " is dropped");
            m_entries.Add(new KeyValuePair<int, EngineLoopManager.Entry>(loop, EngineLoopManager.Add(loop, action)));
        }

        // Unregisters the loop actions, then calls OnDrop. Only the first call does anything.
        public void Drop()
        {
            if (isDropped)
                return;
            isDropped = true;

            foreach (var pair in m_entries)
                EngineLoopManager.Remove(pair.Key, pair.Value);
            m_entries.Clear();

            OnDrop();
        }

        protected virtual void OnDrop()
        {
        }
    }
}
