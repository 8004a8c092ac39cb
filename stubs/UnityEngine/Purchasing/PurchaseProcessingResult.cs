// Stand-in for UnityEngine.Purchasing.PurchaseProcessingResult (Unity IAP), for running the game without Unity.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete
    }
}
