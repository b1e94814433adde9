using System;

namespace DraneTro.Purchasing
{
    /// <summary>
    /// A store failure. Derives from Exception only: the app's error handler tries InvalidOperationException and
    /// OperationCanceledException after it.
    /// </summary>
    public class StoreException : Exception
    {
        private readonly StoreError m_error;

        public StoreException(StoreError error)
            : this(error, error.ToString())
        {
        }

        public StoreException(StoreError error, string message)
            : base(message)
        {
            m_error = error;
        }

        public StoreError error { get { return m_error; } }
    }
}
