/*
 * Reasons a store operation can fail, carried in StoreException's error property.
 */
namespace DraneTro.Purchasing
{
    public enum StoreError
    {
        StoreNotInitialized,
        ProductNotFound,
        ProductNotAvailable,
        AnotherPurchaseProcessed,
        InvalidReceipt,
        PurchaseFailed,
        Cancelled,
        NoConnection,
        Busy
    }
}
