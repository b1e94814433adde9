// Stand-in for UnityEngine.Purchasing.Product (Unity IAP): a store product; its receipt comes from the stand-in store.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(StandInCatalogItem item)
        {
            definition = new ProductDefinition(item.id, item.type);
            metadata = new ProductMetadata(item.price);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase
        {
            get { return true; }
        }

        // Set after a successful purchase in this session, and for a NonConsumable marked paid (owned).
        public string receipt
        {
            get { return StandInStore.ReceiptOf(this); }
        }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }
    }
}
