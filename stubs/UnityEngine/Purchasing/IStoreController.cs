// Stand-in for UnityEngine.Purchasing.IStoreController (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }
}
