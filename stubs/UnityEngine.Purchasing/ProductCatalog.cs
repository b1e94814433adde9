// Stand-in for UnityEngine.Purchasing.ProductCatalog (Unity IAP): the default catalog, read from the TextAsset Resources/IAPProductCatalog.json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    internal sealed class StandInCatalogItem
    {
        public string id;
        public ProductType type;
        public string price;
    }

    public class ProductCatalog
    {
        internal readonly List<StandInCatalogItem> items = new List<StandInCatalogItem>();

        // Format: {"products": [{"id": "some.product", "type": "Consumable" | "NonConsumable", "price": "$0.99"}, ...]}
        // A missing file gives an empty catalog.
        public static ProductCatalog LoadDefaultCatalog()
        {
            var catalog = new ProductCatalog();
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
            {
                Debug.Log("[UnityIAP] IAPProductCatalog not found in Resources: empty catalog");
                return catalog;
            }

            using (var document = JsonDocument.Parse(asset.text))
            {
                foreach (var product in document.RootElement.GetProperty("products").EnumerateArray())
                {
                    // The price read from the file becomes the product's localized price string
                    // here, whereas in Unity IAP that string comes from the store at
                    // initialization, not from the catalog.
                    catalog.items.Add(new StandInCatalogItem
                    {
                        id = Field(product, "id"),
                        type = (ProductType)Enum.Parse(typeof(ProductType), Field(product, "type")),
                        price = Field(product, "price")
                    });
                }
            }
            return catalog;
        }

        private static string Field(JsonElement product, string name)
        {
            if (!product.TryGetProperty(name, out var value) || value.ValueKind != JsonValueKind.String)
                throw new FormatException("IAPProductCatalog.json: a product lacks the string field '" + name + "': " + product);
            return value.GetString();
        }
    }
}
