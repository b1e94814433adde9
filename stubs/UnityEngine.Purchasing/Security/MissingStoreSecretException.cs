// Stand-in for UnityEngine.Purchasing.Security.MissingStoreSecretException (Unity IAP): the validator lacks a store key.
namespace UnityEngine.Purchasing.Security
{
    public class MissingStoreSecretException : IAPSecurityException
    {
    }
}
