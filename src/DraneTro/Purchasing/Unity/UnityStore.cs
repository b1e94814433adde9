/*
 * Wraps Unity IAP behind the IStore interface, addressing products by alias and translating
 * aliases to store IDs through UnityStoreProductsSettings. Initialize loads the default product
 * catalog into a configuration builder and starts UnityPurchasing with this object as the
 * listener. Only the later OnInitialized callback stores the controller and extensions that the
 * other calls check through isInitialized. BuyProduct parks a Completer under the product's alias
 * and starts the purchase, and ProcessPurchase or OnPurchaseFailed later resolves and removes it.
 * A purchase that arrives with no parked completer is treated as a restoration and raises
 * productRestored, as does each valid non-consumable receipt found by RestorePurchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneTro.Async;
using DraneTro.Logging;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DraneTro.Purchasing.Unity
{
    public class UnityStore : IStore, IStoreListener
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(UnityStore));

        #region Fields

        /// <summary>
        /// Pending purchases keyed by alias. An entry is added in BuyProduct before the purchase
        /// starts and removed in HandlePurchase or OnPurchaseFailed once resolved, so at most one
        /// purchase per alias can be pending.
        /// </summary>
        private readonly Dictionary<string, Completer> m_completers = new Dictionary<string, Completer>();

        private UnityStoreProductsSettings m_settings;
        private IStoreController m_storeController;
        private IExtensionProvider m_storeExtensionProvider;
        /// <summary>
        /// Built in Initialize from the Google Play and Apple tangle data plus the application
        /// identifier, and used by ValidateReceipt for every purchased or restored product.
        /// </summary>
        private CrossPlatformValidator m_validator;

        #endregion

        #region Calls

        public bool isInitialized
        {
            // Both fields are assigned only in OnInitialized, so this stays false until Unity IAP
            // reports success, and it remains false after OnInitializeFailed.
            get { return m_storeController != null && m_storeExtensionProvider != null; }
        }

        public Future Initialize(UnityStoreProductsSettings settings)
        {
            return Future.Run(() =>
                {
                    // The guard only looks at the controller, which arrives asynchronously in
                    // OnInitialized, so finishing this body does not yet mean isInitialized is
                    // true.
                    if (m_storeController != null)
                        throw new InvalidOperationException("Already initialized.");

                    m_settings = settings;

                    m_validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                        AppleTangle.Data(), Application.identifier);

                    // Create a builder, first passing in a suite of Unity provided stores.
                    var storeModule = StandardPurchasingModule.Instance();
                    var builder = ConfigurationBuilder.Instance(storeModule);

                    var catalog = ProductCatalog.LoadDefaultCatalog();
                    // Registers the default catalog's products with the builder, so only catalog
                    // products become available through the controller.
                    IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);

                    m_log.Debug("Initializing...");
                    UnityPurchasing.Initialize(this, builder);
                });
        }

        public event Action<string> productRestored;

        public int purchasesCount
        {
            get
            {
                if (!isInitialized)
                    return 0;

                // Counts products of any type that currently carry a receipt, consumables
                // included, and returns 0 before initialization.
                return m_storeController.products.all.Count(p => p.hasReceipt);
            }
        }

        public bool HasProduct(string productAlias)
        {
            var product = GetProduct(productAlias);
            if (product == null)
                return false;

            // Only non-consumables count as owned, so a consumable with a receipt returns false.
            return product.definition.type == ProductType.NonConsumable && product.hasReceipt;
        }

        public string GetProductPrice(string productAlias)
        {
            var product = GetProduct(productAlias);
            if (product == null)
                return null;

            // Price text localized by the store; null before initialization or when the store has
            // no product with the mapped ID.
            return product.metadata.localizedPriceString;
        }

        private Product GetProduct(string productAlias)
        {
            if (!isInitialized)
                return null;

            // GetIdByAlias throws ArgumentException for an alias missing from the settings, so an
            // unknown alias throws here instead of returning null; before initialization the
            // method returns null without reading the settings.
            var productID = m_settings.GetIdByAlias(productAlias);
            var product = m_storeController.products.WithID(productID);
            if (product == null)
                return null;

            return product;
        }

        #endregion

        #region Restore

        public Future<int> RestorePurchases()
        {
            return Future.Run(() =>
                {
                    if (!isInitialized)
                        throw new StoreException(StoreError.StoreNotInitialized);

                    var products = m_storeController.products;
                    var restored = 0;

                    foreach (var p in products.all)
                    {
                        // Only non-consumables with a receipt are considered, and a receipt that
                        // fails ValidateReceipt is skipped silently. For example, three such
                        // products with one invalid receipt raise productRestored twice and return
                        // 2.
                        if (p.definition.type == ProductType.NonConsumable && p.hasReceipt)
                        {
                            var ex = ValidateReceipt(p);
                            if (ex == null)
                            {
                                // Throws ArgumentException if the store reports a product ID that
                                // is absent from the settings.
                                var alias = m_settings.GetAliasById(p.definition.id);

                                restored++;
                                if (productRestored != null)
                                    productRestored(alias);
                            }
                        }
                    }

                    return restored;
                });
        }

        #endregion

        #region Purchase

        public Future BuyProduct(string productAlias)
        {
            return Future.Run(() =>
                {
                    // The checks run in this order: initialization, product known to the store,
                    // product purchasable, no pending purchase for the same alias. The first
                    // failing check decides the StoreError.
                    if (!isInitialized)
                        throw new StoreException(StoreError.StoreNotInitialized);

                    var productID = m_settings.GetIdByAlias(productAlias);
                    var product = m_storeController.products.WithID(productID);
                    if (product == null)
                        throw new StoreException(StoreError.ProductNotFound);

                    if (!product.availableToPurchase)
                        throw new StoreException(StoreError.ProductNotAvailable);

                    // A second BuyProduct for an alias still awaiting its listener callback is
                    // refused, while different aliases may be pending at the same time.
                    if (m_completers.ContainsKey(productAlias))
                        throw new StoreException(StoreError.AnotherPurchaseProcessed);

                    m_log.DebugFormat("Purchasing product: {0}", product.definition.id);

                    var completer = new Completer();
                    // Registered before InitiatePurchase because the listener callbacks find the
                    // caller only through this alias key.
                    m_completers.Add(productAlias, completer);

                    m_storeController.InitiatePurchase(product);

                    // The caller waits on this future, which HandlePurchase or OnPurchaseFailed
                    // resolves.
                    return completer.future;
                });
        }

        #endregion

        #region IStoreListener

        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            // The failure is only logged, so the controller stays unset and later calls fail with
            // StoreNotInitialized.
            if (error == InitializationFailureReason.PurchasingUnavailable) {
                m_log.Warn(error);
            } else {
                m_log.Error(error);
            }
        }

        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            HandlePurchase(product);

            // Complete is returned whatever the receipt check found. The outcome reaches callers
            // only through the completer or productRestored.
            return PurchaseProcessingResult.Complete;
        }

        private void HandlePurchase(Product product)
        {
            var alias = m_settings.GetAliasById(product.definition.id);

            var validationException = ValidateReceipt(product);
            m_log.DebugFormat("Purchase {1}: {0}", alias, validationException == null ? "completed" : "failed");

            // With a pending completer, this is the answer to BuyProduct: the completer is
            // resolved and the entry removed so the alias can be bought again.
            if (m_completers.TryGetValue(alias, out var completer))
            {
                if (validationException == null)
                    completer.Complete();
                else
                    completer.CompleteException(validationException);
                m_completers.Remove(alias);
            }
            else
            {
                // No pending completer means no BuyProduct call is waiting, so a valid receipt is
                // reported as a restoration and an invalid one is only logged.
                if (validationException == null)
                {
                    if (productRestored != null)
                        productRestored(alias);
                }
                else
                    m_log.WarnFormat("Product restore failed: {0}", validationException.Message);
            }
        }

        /// <summary>
        /// Returns the error instead of throwing so callers can route it to a completer or a log;
        /// null means the receipt is valid.
        /// </summary>
        private StoreException ValidateReceipt(Product purchasedProduct)
        {
            try
            {
                var results = m_validator.Validate(purchasedProduct.receipt);
                // The receipt must contain an entry for this product's ID. A valid receipt that
                // covers only other products still fails as "Invalid product".
                var result = results.FirstOrDefault(o => o.productID == purchasedProduct.definition.id);
                if (result == null)
                    return new StoreException(StoreError.InvalidReceipt, "Invalid product");
            }
            catch (InvalidBundleIdException) {
                // Each known validator exception maps to InvalidReceipt with a short reason, and
                // any other exception propagates to the caller.
                return new StoreException(StoreError.InvalidReceipt, "Invalid bundle");
            }
            catch (MissingStoreSecretException) {
                return new StoreException(StoreError.InvalidReceipt, "Missing store");
            }
            catch (IAPSecurityException) {
                return new StoreException(StoreError.InvalidReceipt, "IAP Security");
            }
            return null;
        }

        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason p)
        {
            var productId = product.definition.id;
            var alias = m_settings.GetAliasById(productId);

            // A duplicate transaction, recognized by the reason's name, is handled like a fresh
            // purchase, so its receipt is validated and a pending completer is resolved as a
            // success.
            if (p.ToString() == "DuplicateTransaction")
            {
                m_log.DebugFormat("Purchase duplicated: {0}", alias);
                HandlePurchase(product);
                return;
            }

            m_log.WarnFormat("Purchase failed: {0}", alias);

            Exception exception;
            // A user cancel fails the caller's future with OperationCanceledException so it can be
            // told apart from store errors, which carry the reason's name.
            if (p == PurchaseFailureReason.UserCancelled) {
                exception = new OperationCanceledException();
            } else {
                exception = new StoreException(StoreError.PurchaseFailed, p.ToString());
            }

            // Without a pending completer there is no caller to notify, so the failure is only
            // logged.
            if (m_completers.TryGetValue(alias, out var completer))
            {
                completer.CompleteException(exception);
                m_completers.Remove(alias);
            }
            else
            {
                m_log.Error(exception.Message);
            }
        }

        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_storeController = controller;
            m_storeExtensionProvider = extensions;
            m_log.Debug("Initialized");
        }

        #endregion
    }
}
