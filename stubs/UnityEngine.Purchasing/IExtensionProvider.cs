// Stand-in for UnityEngine.Purchasing.IExtensionProvider (Unity IAP): store extensions; the game only keeps the reference.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
