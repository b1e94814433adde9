namespace DraneTro.Switchers.Single
{
    /// <summary>
    /// Always picks its own value, whatever the items.
    /// </summary>
    public class SingleSwitcher<T> : ISwitcher<T>
    {
        private readonly T m_value;

        public SingleSwitcher(T value)
        {
            m_value = value;
        }

        public T Switch(T[] items)
        {
            return m_value;
        }
    }
}
