// Stand-in for UnityEngine.Purchasing.IStoreExtension (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
