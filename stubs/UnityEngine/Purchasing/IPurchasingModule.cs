// Stand-in for UnityEngine.Purchasing.Extension.IPurchasingModule (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
