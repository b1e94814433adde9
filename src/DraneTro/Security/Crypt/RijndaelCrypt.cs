/*
 * Encrypts strings with RijndaelManaged using a 32-byte key and a fresh random 16-byte IV per
 * call, appending the IV after the ciphertext. Decrypt reads the IV back from the end of the
 * buffer. Both methods share the m_vector buffer.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DraneTro.Security.Crypt
{
    public class RijndaelCrypt : ICrypt
    {
        private readonly RijndaelManaged m_rm;
        private readonly Encoding m_encoding;
        private readonly RandomNumberGenerator m_random;

        private readonly byte[] m_vector;
        private readonly byte[] m_key;

        public RijndaelCrypt(string cryptKey)
        {
            m_random = new RNGCryptoServiceProvider();
            m_vector = new byte[16];

            m_rm = new RijndaelManaged();
            m_encoding = new UTF8Encoding();

            m_key = m_encoding.GetBytes(cryptKey);
            // The key is the UTF-8 encoding of cryptKey and must be exactly 32 bytes long, so
            // multi-byte characters count by their encoded length.
            if (m_key.Length != 32)
                throw new ArgumentOutOfRangeException("cryptKey", "length != 32");
        }

        public string Decrypt(byte[] buffer)
        {
            // A buffer needs at least the 16 IV bytes.
            if (buffer.Length < m_vector.Length)
                throw new CryptException("Invalid buffer length.");

            // The last 16 bytes are the IV written by Encrypt, and everything before them is
            // ciphertext.
            Buffer.BlockCopy(buffer, buffer.Length - m_vector.Length, m_vector, 0, m_vector.Length);

            using (var decryptor = m_rm.CreateDecryptor(m_key, m_vector))
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(buffer, 0, buffer.Length - m_vector.Length);
                    }
                    // The crypto stream is disposed first so its final block, with padding
                    // removed, is written before the bytes are read.
                    return m_encoding.GetString(memoryStream.ToArray());
                }
            }
        }

        public byte[] Encrypt(string data)
        {
            var sourceBytes = m_encoding.GetBytes(data);

            // A new IV on each call makes equal plaintexts encrypt differently.
            m_random.GetBytes(m_vector);
            using (var encryptor = m_rm.CreateEncryptor(m_key, m_vector))
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(sourceBytes, 0, sourceBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        // The IV is written straight to the memory stream after the final block,
                        // so it sits unencrypted at the end. A 5-byte input padded to one 16-byte
                        // block yields 32 bytes in all.
                        memoryStream.Write(m_vector, 0, m_vector.Length);
                    }
                    memoryStream.Close();
                    return memoryStream.ToArray();
                }
            }
        }
    }
}
