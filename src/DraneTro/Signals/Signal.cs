using System.Collections.Generic;

namespace DraneTro.Signals
{
    /// <summary>
    /// A list of handlers called with the arguments given to Invoke.
    /// </summary>
    public class Signal
    {
        #region Fields

        private readonly List<SignalHandler> m_handlers = new List<SignalHandler>();

        #endregion

        #region Calls

        public void Connect(SignalHandler handler)
        {
            m_handlers.Add(handler);
        }

        public void Disconnect(SignalHandler handler)
        {
            m_handlers.Remove(handler);
        }

        /// <summary>
        /// Calls the handlers connected when it starts, in the order they were connected.
        /// </summary>
        public void Invoke(params object[] args)
        {
            if (m_handlers.Count == 0)
            {
                return;
            }
            foreach (var handler in m_handlers.ToArray())
            {
                handler(args);
            }
        }

        #endregion
    }
}
