using System;

namespace DraneTro.Logging
{
    /// <summary>
    /// Hands out named logs. A log writes through the factory set at the time of each message, so a
    /// log made before the factory is set (in a static field, say) uses it once it is set. Without a
    /// factory, messages are dropped.
    /// </summary>
    public static class LogManager
    {
        #region Fields

        private static volatile ILoggerFactory m_factory;

        #endregion

        #region Calls

        public static ILoggerFactory factory
        {
            get { return m_factory; }
            set { m_factory = value; }
        }

        public static ILog GetLogger(Type type)
        {
            return GetLogger(type.FullName);
        }

        public static ILog GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        public static ILog GetLogger(string name)
        {
            return new FactoryLog(name);
        }

        #endregion

        /// <summary>
        /// Forwards to the logger the current factory makes for the name, made again when the
        /// factory changes.
        /// </summary>
        private sealed class FactoryLog : ILog
        {
            private readonly string m_name;
            private ILoggerFactory m_loggerFactory;
            private ILog m_log;

            public FactoryLog(string name)
            {
                m_name = name;
            }

            private ILog log
            {
                get
                {
                    var current = m_factory;
                    if (current != m_loggerFactory)
                    {
                        m_log = current == null ? null : current.GetLogger(m_name);
                        m_loggerFactory = current;
                    }
                    return m_log;
                }
            }

            public void Debug(object message)
            {
                var target = log;
                if (target != null)
                {
                    target.Debug(message);
                }
            }

            public void DebugFormat(string format, params object[] args)
            {
                var target = log;
                if (target != null)
                {
                    target.DebugFormat(format, args);
                }
            }

            public void Warn(object message)
            {
                var target = log;
                if (target != null)
                {
                    target.Warn(message);
                }
            }

            public void WarnFormat(string format, params object[] args)
            {
                var target = log;
                if (target != null)
                {
                    target.WarnFormat(format, args);
                }
            }

            public void Error(object message)
            {
                var target = log;
                if (target != null)
                {
                    target.Error(message);
                }
            }

            public void ErrorFormat(string format, params object[] args)
            {
                var target = log;
                if (target != null)
                {
                    target.ErrorFormat(format, args);
                }
            }
        }
    }
}
