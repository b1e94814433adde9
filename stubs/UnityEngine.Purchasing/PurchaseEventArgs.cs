// Stand-in for UnityEngine.Purchasing.PurchaseEventArgs (Unity IAP): the product of a completed purchase.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }
}
