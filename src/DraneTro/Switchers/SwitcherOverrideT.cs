using System;
using System.Collections.Generic;

namespace DraneTro.Switchers
{
    /// <summary>
    /// A switcher whose pick can be overridden: Switch asks each override's condition, in the order
    /// they were added, and the first that holds picks; when none holds, the inner switcher picks.
    /// </summary>
    public class SwitcherOverride<T> : ISwitcher<T>
    {
        #region Fields

        private readonly ISwitcher<T> m_inner;
        private readonly List<KeyValuePair<ISwitcher<T>, Func<bool>>> m_overrides =
            new List<KeyValuePair<ISwitcher<T>, Func<bool>>>();

        #endregion

        public SwitcherOverride(ISwitcher<T> inner)
        {
            if (inner == null)
                throw new ArgumentNullException("inner");
            m_inner = inner;
        }

        #region Calls

        public void Override(ISwitcher<T> switcher, Func<bool> when)
        {
            m_overrides.Add(new KeyValuePair<ISwitcher<T>, Func<bool>>(switcher, when));
        }

        public T Switch(T[] items)
        {
            foreach (var pair in m_overrides)
            {
                if (pair.Value())
                    return pair.Key.Switch(items);
            }
            return m_inner.Switch(items);
        }

        #endregion
    }
}
