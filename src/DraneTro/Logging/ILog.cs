/*
 * Logging at three levels (debug, warn and error), each taking a plain message or a format string
 * with arguments.
 */
namespace DraneTro.Logging
{
    public interface ILog
    {
        void Debug(object message);

        void DebugFormat(string format, params object[] args);

        void Warn(object message);

        void WarnFormat(string format, params object[] args);

        void Error(object message);

        void ErrorFormat(string format, params object[] args);
    }
}
