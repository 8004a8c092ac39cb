// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP), for running the game without
// Unity. There is no store: Initialize answers OnInitialized at once with the builder's products,
// none available to purchase and none with a receipt; a purchase always fails and nothing here
// ever reports one (ProcessPurchase is never called).
using System;

namespace UnityEngine.Purchasing
{
    public abstract class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = new Product[builder.productIds.Count];
            for (int i = 0; i < products.Length; i++)
                products[i] = new Product(builder.productIds[i]);
            NoStore store = new NoStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        private sealed class NoStore : IStoreController, IExtensionProvider, IAppleExtensions, ISamsungAppsExtensions
        {
            private readonly IStoreListener listener;

            public NoStore(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(IStoreExtension)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                callback(false);
            }

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
            }
        }
    }
}
