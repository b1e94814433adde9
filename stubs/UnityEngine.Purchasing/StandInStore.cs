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
            StandInStoreRunner.NextFrame(() =>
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
                StandInStoreRunner.NextFrame(() =>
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
                StandInStoreRunner.NextFrame(() =>
                {
                    if (m_paid.Contains(id))
                    {
                        m_receipts[id] = NewReceipt(id);
                        Debug.Log("[UnityIAP] purchase paid: " + id);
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

    // Runs the store's answers from the frame loop, a frame after the call, on a hidden object kept across scenes.
    internal sealed class StandInStoreRunner : MonoBehaviour
    {
        private struct Pending
        {
            public int frame;
            public Action action;
        }

        private static StandInStoreRunner m_instance;
        private static readonly List<Pending> m_pending = new List<Pending>();

        public static void NextFrame(Action action)
        {
            if (m_instance == null)
            {
                var go = new GameObject("UnityEngine.Purchasing.StandIn");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<StandInStoreRunner>();
            }
            m_pending.Add(new Pending { frame = Time.frameCount, action = action });
        }

        private void Update()
        {
            var now = Time.frameCount;
            var due = m_pending.FindAll(p => p.frame < now);
            m_pending.RemoveAll(p => p.frame < now);
            foreach (var p in due)
            {
                try
                {
                    p.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
