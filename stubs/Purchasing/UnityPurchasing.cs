// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that starts at once and declines payment unless a test pays the next purchase.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static bool payNextPurchase;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization succeeds before Initialize returns, while Unity IAP reports it later,
            // once the store answers.
            StoreController controller = new StoreController(listener, new ProductCollection(builder.definitions));
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        /// <summary>
        /// For tests only: the next purchase is paid (ProcessPurchase) instead of declined.
        /// </summary>
        public static void PayNextPurchase()
        {
            payNextPurchase = true;
        }

        private static bool TakePaidPurchase()
        {
            bool paid = payNextPurchase;
            payNextPurchase = false;
            return paid;
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (TakePaidPurchase())
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }

        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                if (typeof(T) == typeof(IAppleExtensions))
                {
                    return (T)(object)new AppleExtensions();
                }
                return default(T);
            }
        }

        private class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                // This always reports failure, while Unity IAP reports true once the restore
                // succeeds.
                callback(false);
            }
        }
    }
}
