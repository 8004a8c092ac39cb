// Stand-in for UnityEngine.Purchasing.PurchaseFailureReason (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }
}
