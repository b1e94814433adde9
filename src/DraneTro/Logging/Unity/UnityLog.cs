/*
 * Implements ILog for the engine console. UnityLoggerFactory creates one per log name, and that
 * name is fixed into the prefix of every message.
 */
namespace DraneTro.Logging.Unity
{
    /// <summary>
    /// A log writing through UnityEngine.Debug: Debug to Log, Warn to LogWarning, Error to LogError.
    /// </summary>
    internal class UnityLog : ILog
    {
        #region Fields

        private readonly string m_prefix;

        #endregion

        public UnityLog(string name)
        {
            // For example, the name "DraneTro.Audio.AudioPlayer" gives the prefix
            // "[DraneTro.Audio.AudioPlayer] ".
            m_prefix = "[" + name + "] ";
        }

        #region ILog

        public void Debug(object message)
        {
            // A null message adds nothing to the string, so only the prefix is written.
            UnityEngine.Debug.Log(m_prefix + message);
        }

        public void DebugFormat(string format, params object[] args)
        {
            // string.Format runs before Debug.Log. A format that refers to more arguments than
            // were given throws, and nothing is written.
            UnityEngine.Debug.Log(m_prefix + string.Format(format, args));
        }

        public void Warn(object message)
        {
            UnityEngine.Debug.LogWarning(m_prefix + message);
        }

        public void WarnFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(m_prefix + string.Format(format, args));
        }

        public void Error(object message)
        {
            UnityEngine.Debug.LogError(m_prefix + message);
        }

        public void ErrorFormat(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(m_prefix + string.Format(format, args));
        }

        #endregion
    }
}
