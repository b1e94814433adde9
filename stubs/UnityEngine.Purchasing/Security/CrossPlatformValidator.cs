// Stand-in for UnityEngine.Purchasing.Security.CrossPlatformValidator (Unity IAP): accepts the stand-in store's own receipts.
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id go unused here: a receipt passes on its Store field alone, where
        /// Unity IAP checks its signature and bundle id.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (string.IsNullOrEmpty(unityIAPReceipt))
                throw new IAPSecurityException("No receipt");
            try
            {
                using (var document = JsonDocument.Parse(unityIAPReceipt))
                {
                    var root = document.RootElement;
                    if (root.GetProperty("Store").GetString() != StandInStore.STORE_NAME)
                        throw new IAPSecurityException("Receipt is not from the stand-in store");
                    return new IPurchaseReceipt[] { new StandInReceipt(root.GetProperty("ProductID").GetString()) };
                }
            }
            catch (System.Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Malformed receipt: " + e.Message);
            }
        }

        private sealed class StandInReceipt : IPurchaseReceipt
        {
            public StandInReceipt(string productID)
            {
                this.productID = productID;
            }

            public string productID { get; private set; }
        }
    }
}
