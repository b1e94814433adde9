// Stand-in store behind Unity IAP (not an IAP type): every purchase fails unpaid unless a test marked the product paid.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        internal const string STORE_NAME = "StandInStore";

        private static readonly HashSet<string> m_paid = new HashSet<string>();
        private static readonly Dictionary<string, string> m_receipts = new Dictionary<string, string>();
        private static int m_transactions;

        // Stub-only: from now on buying productId succeeds (ProcessPurchase with a valid receipt). A NonConsumable
        // marked paid is owned: it has a receipt (so a restore finds it) and is re-delivered at store initialization.
        public static void MarkPaid(string productId)
        {
            m_paid.Add(productId);
            Debug.Log("[UnityIAP] stand-in: product marked paid: " + productId);
        }

        internal static string ReceiptOf(Product product)
        {
            var id = product.definition.id;
            if (m_receipts.TryGetValue(id, out var receipt))
                return receipt;
            if (m_paid.Contains(id) && product.definition.type == ProductType.NonConsumable)
                return m_receipts[id] = NewReceipt(id);
            return null;
        }

        private static string NewReceipt(string productId)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", STORE_NAME },
                { "TransactionID", "standin-" + (++m_transactions) },
                { "ProductID", productId }
            });
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[UnityIAP] Initialize: " + builder.products.Count + " products");
            var products = builder.products.ConvertAll(item => new Product(item)).ToArray();
            StandInNextFrame.Run(() =>
            {
                if (products.Length == 0)
                {
                    Debug.Log("[UnityIAP] initialization failed: " + InitializationFailureReason.NoProductsAvailable);
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Debug.Log("[UnityIAP] initialized");
                listener.OnInitialized(new Controller(listener, new ProductCollection(products)), new Extensions());

                // Owned products are delivered again after initialization, as on Google Play.
                StandInNextFrame.Run(() =>
                {
                    foreach (var product in products)
                    {
                        if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
                        {
                            Debug.Log("[UnityIAP] restoring owned product: " + product.definition.id);
                            listener.ProcessPurchase(new PurchaseEventArgs(product));
                        }
                    }
                });
            });
        }

        private sealed class Controller : IStoreController
        {
            private readonly IStoreListener m_listener;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                m_listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                var id = product.definition.id;
                Debug.Log("[UnityIAP] purchase started: " + id);
                StandInNextFrame.Run(() =>
                {
                    if (m_paid.Contains(id))
                    {
                        m_receipts[id] = NewReceipt(id);
                        Debug.Log("[UnityIAP] purchase paid: " + id);
                        // The value ProcessPurchase returns is ignored here; Unity IAP keeps a
                        // purchase answered Pending open and delivers it again later.
                        m_listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        Debug.Log("[UnityIAP] purchase failed: " + id + ", " + PurchaseFailureReason.PaymentDeclined);
                        m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }
        }

        private sealed class Extensions : IExtensionProvider
        {
        }
    }
}
