// Stand-in for UnityEngine.Purchasing.InitializationFailureReason (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
