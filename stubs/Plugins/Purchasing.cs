// Stand-in for Unity IAP (UnityEngine.Purchasing), plain: initialising hands the added products to the listener;
// every purchase answers unpaid (OnPurchaseFailed) unless FakeStore.Paid is set (only code among the tests sets it).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class FakeStore
    {
        // Test-only switch: nothing in src/, stubs/ or example/ sets it.
        public static bool Paid;
    }

    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { UserCancelled }

    public enum InitializationFailureReason { }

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
    }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// Ignores the module, which in Unity IAP supplies the store.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Drops the product type, which Unity IAP keeps in the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true; Unity IAP gives false for a product the store did not return.
        /// </summary>
        public bool availableToPurchase { get { return true; } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            // Unity IAP initialises asynchronously and may report OnInitializeFailed; here
            // OnInitialized runs at once, before Initialize returns, and never fails.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, List<Product> all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public void InitiatePurchase(Product product)
            {
                if (FakeStore.Paid)
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }
    }
}
