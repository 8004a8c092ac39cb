// Stand-in for UnityEngine.Purchasing.ISamsungAppsExtensions (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public interface ISamsungAppsExtensions : IStoreExtension
    {
    }
}
