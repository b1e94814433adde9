// Stand-in for UnityEngine.Purchasing.Security.InvalidBundleIdException (Unity IAP): a receipt of another app.
namespace UnityEngine.Purchasing.Security
{
    public class InvalidBundleIdException : IAPSecurityException
    {
    }
}
