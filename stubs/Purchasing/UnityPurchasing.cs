// Stand-in for the in-app purchasing package's store: nothing is ever paid; purchases fail unless a test completes them.
using System;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    /// <summary>The game's side of the store: told when the store is ready and how purchases end.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    /// <summary>Marks the extra calls of one store.</summary>
    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        /// <summary>Asks the store to deliver earlier purchases again; the callback tells whether that worked.</summary>
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    /// <summary>
    /// Starts the store. Initialize answers at once. The store is unpaid: every InitiatePurchase
    /// ends in OnPurchaseFailed with PaymentDeclined, and only CompletePurchaseForTest buys.
    /// </summary>
    public static class UnityPurchasing
    {
        private static Store store;

        static UnityPurchasing()
        {
            Engine.reset += () => store = null;
        }

        /// <summary>Calls the listener's OnInitialized with the builder's products, or OnInitializeFailed when it has none.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection(builder.Products);
            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            store = new Store(listener, products);
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Test hook: buys the product as if paid. It gets a receipt and a new transaction id, and
        /// the listener's ProcessPurchase runs. A consumable processed as Complete is used up, so
        /// its receipt goes again; a durable keeps it.
        /// </summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId)
        {
            if (store == null)
            {
                throw new InvalidOperationException("The store is not initialized.");
            }
            Product product = store.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("The store has no product " + productId + ".", nameof(productId));
            }

            product.transactionID = Guid.NewGuid().ToString();
            product.receipt = "test-receipt:" + productId + ":" + product.transactionID;
            PurchaseProcessingResult result = store.listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable)
            {
                product.receipt = null;
            }
            return result;
        }

        /// <summary>The initialized store: its controller and its extensions.</summary>
        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener listener;

            internal Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (this is T extension)
                {
                    return extension;
                }
                throw new NotSupportedException("No store extension " + typeof(T).Name + ".");
            }

            /// <summary>Nothing was ever paid, so there is nothing to deliver; reports success.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                callback?.Invoke(true);
            }
        }
    }
}
