using System.Collections.Generic;

namespace DraneTro.Async
{
    /// <summary>
    /// An atom with a value: a plain value (Atom.Value), or computed by a getter (Atom.Func, the
    /// constructors), optionally with a setter that writes go to. While active, a computed atom keeps
    /// its value and recomputes it when something it read changes; while not, every read runs the
    /// getter. Dependants are notified when the value changes.
    /// </summary>
    public class Atom<T> : Atom, IAtom<T>
    {
        #region Fields

        private static readonly EqualityComparer<T> m_comparer = EqualityComparer<T>.Default;

        private readonly System.Func<T> m_getter;
        private readonly System.Action<T> m_setter;
        private T m_value;

        #endregion

        public Atom(System.Func<T> getter)
            : this(getter, null)
        {
        }

        public Atom(System.Func<T> getter, System.Action<T> setter)
        {
            m_getter = getter;
            m_setter = setter;
        }

        internal Atom(T value, bool plain)
        {
            m_value = value;
            isDirty = false;
        }

        #region Calls

        public T value
        {
            get { return Read(); }
            set { Write(value); }
        }

        /// <summary>
        /// Reads the value. Inside a computation this is the same as reading value; outside any, it
        /// also holds the atom active (as Update does) until Deactivate.
        /// </summary>
        public T Get()
        {
            if (insideComputation)
            {
                return Read();
            }
            Update(false);
            return m_value;
        }

        public override void ForceUpdate()
        {
            if (m_getter != null && isActive)
            {
                Recompute(true);
            }
            else
            {
                NotifyChanged();
            }
        }

        #endregion

        #region Internals

        private T Read()
        {
            Track();
            if (m_getter == null || isRunning)
            {
                return m_value;
            }
            if (isActive)
            {
                if (isDirty)
                {
                    Recompute(false);
                }
                return m_value;
            }
            var result = default(T);
            Compute(() => result = m_getter());
            return result;
        }

        private void Write(T next)
        {
            if (m_setter != null)
            {
                m_setter(next);
                if (isActive && m_getter != null)
                {
                    Recompute(false);
                }
                return;
            }
            if (m_getter != null && !isActive)
            {
                // Nothing observes it: the next read runs the getter anyway.
                return;
            }
            var changed = isDirty || !m_comparer.Equals(m_value, next);
            m_value = next;
            isDirty = false;
            if (changed)
            {
                NotifyChanged();
            }
        }

        private void Recompute(bool force)
        {
            var wasDirty = isDirty;
            var previous = m_value;
            var result = default(T);
            Compute(() => result = m_getter());
            m_value = result;
            isDirty = !isActive;
            if (force || (!wasDirty && !m_comparer.Equals(previous, result)))
            {
                NotifyChanged();
            }
        }

        internal override void OnDependencyChanged()
        {
            if (!isActive || isRunning)
            {
                return;
            }
            Recompute(false);
        }

        internal override void Refresh(bool force)
        {
            if (m_getter != null)
            {
                Recompute(force);
            }
            else if (force)
            {
                NotifyChanged();
            }
        }

        #endregion
    }
}
