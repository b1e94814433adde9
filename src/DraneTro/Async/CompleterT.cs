namespace DraneTro.Async
{
    /// <summary>
    /// Settles its future with a value, from a callback. Only the first completion counts.
    /// </summary>
    public class Completer<T>
    {
        #region Fields

        private readonly Future<T> m_future = new Future<T>();

        #endregion

        #region Calls

        public Future<T> future
        {
            get { return m_future; }
        }

        public void Complete(T value)
        {
            m_future.Succeed(value);
        }

        #endregion
    }
}
