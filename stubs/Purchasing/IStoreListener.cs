// Stand-in for Unity IAP (UnityEngine.Purchasing): the listener, controller and extension interfaces and the purchase results.
using System;

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    /// <summary>
    /// Only PaymentDeclined here; Unity IAP also has reasons such as UserCancelled.
    /// </summary>
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// Only Complete here; Unity IAP also has Pending.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
