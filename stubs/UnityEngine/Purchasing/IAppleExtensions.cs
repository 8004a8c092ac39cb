// Stand-in for UnityEngine.Purchasing.IAppleExtensions (Unity IAP), for running the game without Unity.
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);

        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }
}
