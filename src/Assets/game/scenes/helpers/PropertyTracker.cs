/*
 * Reports whether a polled value differs from the previous poll. Null equals only null, and other
 * values are compared with Equals. The first read happens in the constructor, so the first Changed
 * call compares against that.
 */
namespace Assets.game.scenes.helpers
{
    using System;

    internal class PropertyTracker<T>
    {
        private readonly Func<T> m_func;
        private T m_value;

        public PropertyTracker(Func<T> func)
        {
            m_func = func;
            m_value = m_func();
        }

        public bool Changed()
        {
            T value = m_func();
            bool changed = !AreEquals(ref value, ref m_value);
            m_value = value;
            return changed;
        }

        private static bool AreEquals(ref T a, ref T b)
        {
            return a == null ? b == null : a.Equals(b);
        }
    }
}
