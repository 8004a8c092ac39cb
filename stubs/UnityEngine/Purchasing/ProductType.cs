// Stand-in for UnityEngine.Purchasing.ProductType (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }
}
