/*
 * Implements ICrypt without encryption: strings become UTF-8 bytes and back, so callers keep the
 * same ICrypt calls.
 */
using System.Text;

namespace DraneTro.Security.Crypt
{
    public class NoCrypt : ICrypt
    {
        private readonly Encoding m_encoding;

        public NoCrypt()
        {
            m_encoding = Encoding.UTF8;
        }

        public string Decrypt(byte[] data)
        {
            return m_encoding.GetString(data);
        }

        public byte[] Encrypt(string data)
        {
            return m_encoding.GetBytes(data);
        }
    }
}
