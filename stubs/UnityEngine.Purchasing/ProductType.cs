// Stand-in for UnityEngine.Purchasing.ProductType (Unity IAP): kinds of product.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
