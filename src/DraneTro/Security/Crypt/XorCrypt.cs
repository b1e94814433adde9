/*
 * XORs the UTF-8 bytes of the data with the UTF-8 bytes of the key. Because XOR undoes itself,
 * Encrypt and Decrypt share one routine.
 */
using System.Text;

namespace DraneTro.Security.Crypt
{
    public class XorCrypt : ICrypt
    {
        private readonly Encoding m_encoding;
        private readonly byte[] m_cryptKey;

        public XorCrypt(string cryptKey)
        {
            m_encoding = Encoding.UTF8;
            m_cryptKey = m_encoding.GetBytes(cryptKey);
        }

        public string Decrypt(byte[] data)
        {
            return m_encoding.GetString(Xor(data, m_cryptKey));
        }

        public byte[] Encrypt(string data)
        {
            return Xor(m_encoding.GetBytes(data), m_cryptKey);
        }

        private static byte[] Xor(byte[] bytes, byte[] key)
        {
            var output = new byte[bytes.Length];
            for (var i = 0; i < output.Length; i++)
                output[i] = (byte)(bytes[i] ^ key[i % key.Length]);
            return output;
        }
    }
}
