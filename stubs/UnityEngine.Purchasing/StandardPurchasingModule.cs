// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule (Unity IAP): the default store module (here: the stand-in store).
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule m_instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return m_instance ?? (m_instance = new StandardPurchasingModule());
        }
    }
}
