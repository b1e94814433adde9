// Stand-in for UnityEngine.Purchasing.PurchaseProcessingResult (Unity IAP): the listener's answer to ProcessPurchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete
    }
}
