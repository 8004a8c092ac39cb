// Stand-in for UnityEngine.Purchasing.IExtensionProvider (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
