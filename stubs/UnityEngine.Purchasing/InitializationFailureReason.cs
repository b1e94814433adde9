// Stand-in for UnityEngine.Purchasing.InitializationFailureReason (Unity IAP): why the store failed to initialize.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable
    }
}
