// Stand-in for UnityEngine.Purchasing.PurchaseEventArgs (Unity IAP), for running the game without
// Unity. Never made: nothing here reports a purchase.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        private PurchaseEventArgs()
        {
        }

        public Product purchasedProduct { get; private set; }
    }
}
