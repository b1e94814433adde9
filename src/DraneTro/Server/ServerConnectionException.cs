using System;

namespace DraneTro.Server
{
    /// <summary>
    /// A server call failed: no answer, an HTTP error, an unreadable answer or an error reported by
    /// the server.
    /// </summary>
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message)
            : base(message)
        {
        }

        public ServerConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
