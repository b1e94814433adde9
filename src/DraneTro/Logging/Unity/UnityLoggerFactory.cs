namespace DraneTro.Logging.Unity
{
    /// <summary>
    /// Makes logs that write through UnityEngine.Debug, each message prefixed with the log's name.
    /// </summary>
    public class UnityLoggerFactory : ILoggerFactory
    {
        public enum LogType
        {
            // Every log writes to the engine's one console.
            Global
        }

        #region Fields

        private LogType m_logType = LogType.Global;

        #endregion

        #region Calls

        public LogType logType
        {
            get { return m_logType; }
            set { m_logType = value; }
        }

        public ILog GetLogger(string name)
        {
            return new UnityLog(name);
        }

        #endregion
    }
}
