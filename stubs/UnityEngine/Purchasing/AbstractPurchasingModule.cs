// Stand-in for UnityEngine.Purchasing.Extension.AbstractPurchasingModule (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing.Extension
{
    public abstract class AbstractPurchasingModule : IPurchasingModule
    {
    }
}
