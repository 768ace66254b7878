// Stand-in for Unity IAP (UnityEngine.Purchasing; the store is not rebuilt): a store that sells the products added to it and answers unpaid unless a test approves payment.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; } = true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal Store store = new Store();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            store.products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Stand-in only, for tests.
        public static void SetPaymentApprovedForTests(bool approved)
        {
            Store.paid = approved;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            builder.store.listener = listener;
            // Initialization completes inside this call, whereas Unity IAP reports it later, once
            // the store answers.
            listener.OnInitialized(builder.store, builder.store);
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool paid;
        public IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(products.WithID(productId));
        }

        public void InitiatePurchase(Product product)
        {
            // The outcome comes back within this call from the static paid flag, with no store
            // dialog. The ProcessPurchase result is ignored, whereas Unity IAP keeps a Pending
            // purchase until it is confirmed.
            if (product != null && paid)
            {
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else if (product != null)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>()
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Reports success at once without replaying earlier purchases through ProcessPurchase,
            // as Unity IAP's Apple restore does.
            callback(true);
        }
    }
}
