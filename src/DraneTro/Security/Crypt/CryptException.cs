/*
 * Raised by RijndaelCrypt when a buffer is too short to decrypt.
 */
using System;

namespace DraneTro.Security.Crypt
{
    public class CryptException : Exception
    {
        public CryptException(string message)
            : base(message)
        {
        }
    }
}
