using System;
using DraneTro.Async;

namespace DraneTro.Purchasing
{
    /// <summary>
    /// In-app products by alias. Failures are StoreException; a purchase the user cancels fails with
    /// OperationCanceledException.
    /// </summary>
    public interface IStore
    {
        /// <summary>Raised for each owned product found again (restore, or a purchase finished outside BuyProduct).</summary>
        event Action<string> productRestored;

        int purchasesCount { get; }

        bool HasProduct(string productAlias);

        /// <summary>The localized price, or null when the product is unknown.</summary>
        string GetProductPrice(string productAlias);

        Future BuyProduct(string productAlias);

        /// <summary>Completes with the number of products restored.</summary>
        Future<int> RestorePurchases();
    }
}
