// Stand-in for OEPFramework.EngineLoopManager (OEPFramework): runs the actions registered for a loop.
using System;
using System.Collections.Generic;

namespace OEPFramework
{
    public static class EngineLoopManager
    {
        internal sealed class Entry
        {
            public Action action;
            public bool active = true;
        }

        private static readonly Dictionary<int, List<Entry>> m_loops = new Dictionary<int, List<Entry>>();

        // Runs the actions registered for loop, in registration order. Actions added during the run wait for the
        // next run; actions removed during the run are skipped. An action's exception is logged, the others still run.
        public static void Execute(int loop)
        {
            if (!m_loops.TryGetValue(loop, out var list) || list.Count == 0)
                return;

            var snapshot = list.ToArray();
            foreach (var entry in snapshot)
            {
                if (!entry.active)
                    continue;
                try
                {
                    entry.action();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal static Entry Add(int loop, Action action)
        {
            if (!m_loops.TryGetValue(loop, out var list))
                m_loops[loop] = list = new List<Entry>();
            var entry = new Entry { action = action };
            list.Add(entry);
            return entry;
        }

        internal static void Remove(int loop, Entry entry)
        {
            entry.active = false;
            if (m_loops.TryGetValue(loop, out var list))
                list.Remove(entry);
        }
    }
}
