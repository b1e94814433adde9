// Stand-in for UnityEngine.Purchasing.Security.IPurchaseReceipt (Unity IAP): a validated purchase.
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }
}
