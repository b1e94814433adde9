// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP): starts the stand-in store.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Initialize(listener, builder);
        }
    }
}
