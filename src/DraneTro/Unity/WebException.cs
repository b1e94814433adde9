using System;

namespace DraneTro.Unity
{
    /// <summary>
    /// A web request that failed: no answer (network) or, as HttpWebException, an error status.
    /// </summary>
    public class WebException : Exception
    {
        private readonly string m_url;

        public WebException(string url, string message)
            : base(message)
        {
            m_url = url;
        }

        public string Url
        {
            get { return m_url; }
        }
    }
}
