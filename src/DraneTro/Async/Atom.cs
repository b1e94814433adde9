using System;
using System.Collections.Generic;

namespace DraneTro.Async
{
    /// <summary>
    /// Reactive cell. An atom is active while another active atom depends on it, or while it is held
    /// by Update (or, for Atom&lt;T&gt;, by Get outside any computation) until Deactivate. An active
    /// atom records the atoms it reads as its dependencies and runs again when one of them changes.
    /// This class is also the reaction made by Atom.Action: it re-runs its action on every change.
    /// </summary>
    public class Atom
    {
        #region Fields

        // The active atom whose computation is running and records what it reads.
        private static Atom m_tracking;
        // Nesting of running computations, tracked or not.
        private static int m_computing;
        private static int m_notifying;
        private static bool m_flushing;
        private static readonly List<Atom> m_pendingReactions = new List<Atom>();

        private readonly System.Action m_reaction;
        private List<Atom> m_dependencies = new List<Atom>();
        private readonly List<Atom> m_dependants = new List<Atom>();
        private bool m_held;
        private bool m_active;
        private bool m_dirty = true;
        private bool m_running;
        private bool m_queued;

        #endregion

        protected Atom()
        {
        }

        private Atom(System.Action reaction)
        {
            m_reaction = reaction;
        }

        #region Factories

        /// <summary>
        /// A reaction; it first runs on Update and then again whenever something it read changes.
        /// </summary>
        public static Atom Action(System.Action reaction)
        {
            return new Atom(reaction);
        }

        public static Atom<T> Value<T>(T value)
        {
            return new Atom<T>(value, true);
        }

        /// <summary>
        /// A computed atom, recomputed when an atom its getter read changes.
        /// </summary>
        public static Atom<T> Func<T>(System.Func<T> getter)
        {
            return new Atom<T>(getter);
        }

        /// <summary>
        /// A computed atom whose writes go to the setter.
        /// </summary>
        public static Atom<T> Func<T>(System.Func<T> getter, System.Action<T> setter)
        {
            return new Atom<T>(getter, setter);
        }

        #endregion

        #region Calls

        /// <summary>
        /// Holds the atom active and brings it up to date: runs it if it has not run since it was
        /// activated or since something it read changed, or always when force is set.
        /// </summary>
        public void Update(bool force)
        {
            m_held = true;
            UpdateActive();
            if (force || m_dirty)
            {
                Refresh(force);
            }
        }

        /// <summary>
        /// Runs the atom again now and notifies its dependants even if nothing changed.
        /// </summary>
        public virtual void ForceUpdate()
        {
            Refresh(true);
        }

        /// <summary>
        /// Releases the hold of Update; the atom stays active only while another active atom
        /// depends on it.
        /// </summary>
        public void Deactivate()
        {
            m_held = false;
            UpdateActive();
        }

        protected virtual void OnActive()
        {
        }

        protected virtual void OnInactive()
        {
        }

        #endregion

        #region Tracking

        internal bool isActive
        {
            get { return m_active; }
        }

        internal bool isDirty
        {
            get { return m_dirty; }
            set { m_dirty = value; }
        }

        internal bool isRunning
        {
            get { return m_running; }
        }

        internal static bool insideComputation
        {
            get { return m_computing > 0; }
        }

        /// <summary>
        /// Called when this atom is read: makes the active atom being computed depend on it.
        /// </summary>
        internal void Track()
        {
            var reader = m_tracking;
            if (reader == null || reader == this || !reader.m_active || reader.m_dependencies.Contains(this))
            {
                return;
            }
            reader.m_dependencies.Add(this);
            if (!m_dependants.Contains(reader))
            {
                m_dependants.Add(reader);
                UpdateActive();
            }
        }

        /// <summary>
        /// Runs body as this atom's computation. While the atom is active, the atoms it reads become
        /// its dependencies and those it no longer reads are released.
        /// </summary>
        internal void Compute(System.Action body)
        {
            var tracked = m_active;
            var previous = m_tracking;
            var oldDependencies = m_dependencies;
            if (tracked)
            {
                m_dependencies = new List<Atom>();
            }
            m_tracking = tracked ? this : null;
            m_computing++;
            m_running = true;
            try
            {
                body();
            }
            finally
            {
                m_running = false;
                m_computing--;
                m_tracking = previous;
                if (tracked)
                {
                    foreach (var dependency in oldDependencies)
                    {
                        if (!m_dependencies.Contains(dependency))
                        {
                            dependency.RemoveDependant(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the dependants that this atom changed. Computed atoms recompute at once; reactions
        /// run once the outermost change has spread, and what they throw is logged.
        /// </summary>
        internal void NotifyChanged()
        {
            if (m_dependants.Count > 0)
            {
                m_notifying++;
                try
                {
                    foreach (var dependant in m_dependants.ToArray())
                    {
                        dependant.OnDependencyChanged();
                    }
                }
                finally
                {
                    m_notifying--;
                }
            }
            if (m_notifying == 0)
            {
                FlushReactions();
            }
        }

        /// <summary>
        /// A dependency changed. A reaction is queued; while it runs, changes it causes itself are
        /// ignored, so a reaction that writes what it reads does not loop.
        /// </summary>
        internal virtual void OnDependencyChanged()
        {
            if (!m_active || m_running)
            {
                return;
            }
            m_dirty = true;
            if (!m_queued)
            {
                m_queued = true;
                m_pendingReactions.Add(this);
            }
        }

        internal virtual void Refresh(bool force)
        {
            if (m_reaction == null)
            {
                return;
            }
            m_dirty = !m_active;
            Compute(m_reaction);
        }

        private void RemoveDependant(Atom dependant)
        {
            if (m_dependants.Remove(dependant))
            {
                UpdateActive();
            }
        }

        private void UpdateActive()
        {
            var active = m_held || m_dependants.Count > 0;
            if (active == m_active)
            {
                return;
            }
            m_active = active;
            if (active)
            {
                OnActive();
                return;
            }
            m_dirty = true;
            var dependencies = m_dependencies;
            m_dependencies = new List<Atom>();
            foreach (var dependency in dependencies)
            {
                dependency.RemoveDependant(this);
            }
            OnInactive();
        }

        private static void FlushReactions()
        {
            if (m_flushing)
            {
                return;
            }
            m_flushing = true;
            try
            {
                while (m_pendingReactions.Count > 0)
                {
                    var reaction = m_pendingReactions[0];
                    m_pendingReactions.RemoveAt(0);
                    reaction.m_queued = false;
                    if (!reaction.m_active || !reaction.m_dirty)
                    {
                        continue;
                    }
                    try
                    {
                        reaction.Refresh(false);
                    }
                    catch (Exception ex)
                    {
                        // The writer that set this off is not to blame for a failing reaction.
                        UnityEngine.Debug.LogException(ex);
                    }
                }
            }
            finally
            {
                m_flushing = false;
            }
        }

        #endregion
    }
}
