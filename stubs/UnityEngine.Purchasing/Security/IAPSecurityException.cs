// Stand-in for UnityEngine.Purchasing.Security.IAPSecurityException (Unity IAP): a receipt failed validation.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message)
            : base(message)
        {
        }
    }
}
