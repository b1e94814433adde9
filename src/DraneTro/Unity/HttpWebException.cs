namespace DraneTro.Unity
{
    /// <summary>
    /// The server answered with an HTTP error status.
    /// </summary>
    public class HttpWebException : WebException
    {
        private readonly long m_statusCode;

        public HttpWebException(string url, long statusCode, string message)
            : base(url, message)
        {
            m_statusCode = statusCode;
        }

        public long StatusCode
        {
            get { return m_statusCode; }
        }
    }
}
