// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP): the products the store is initialized with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<StandInCatalogItem> products = new List<StandInCatalogItem>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }
    }
}
