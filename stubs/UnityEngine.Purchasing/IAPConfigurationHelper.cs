// Stand-in for UnityEngine.Purchasing.IAPConfigurationHelper (Unity IAP): copies a catalog's products into a builder.
namespace UnityEngine.Purchasing
{
    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (var item in catalog.items)
            {
                if (!builder.products.Exists(p => p.id == item.id))
                    builder.products.Add(item);
            }
        }
    }
}
