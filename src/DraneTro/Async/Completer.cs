using System;

namespace DraneTro.Async
{
    /// <summary>
    /// Settles its future by hand, from a callback. Only the first completion counts.
    /// </summary>
    public class Completer
    {
        #region Fields

        private readonly Future m_future = new Future();

        #endregion

        #region Calls

        public Future future
        {
            get { return m_future; }
        }

        public void Complete()
        {
            m_future.Succeed();
        }

        public void CompleteException(Exception error)
        {
            m_future.Fail(error);
        }

        #endregion
    }
}
