// Stand-in for Unity IAP (UnityEngine.Purchasing), the store's billing: only the members the game's
// InappPurchaseManager calls. Initialize hands the listener a store at once, holding the builder's
// products. No purchase is ever paid: each fails with PaymentDeclined, unless a test has called
// PayNextPurchase, and then the next one is paid with a new transaction id.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub, whereas a real product reports whether the store offers it.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        /// <summary>The product of that id, or null.</summary>
        public Product WithID(string id) => m_Products.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        /// <summary>
        /// The purchasing modules are ignored in this stub.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static int s_PaidPurchases;

        /// <summary>Not in Unity IAP: a test's own call, after which the next purchase is paid.</summary>
        public static void PayNextPurchase() { s_PaidPurchases++; }

        /// <summary>
        /// Unlike Unity IAP, which answers later and may call OnInitializeFailed, this stub calls
        /// OnInitialized before returning and never fails.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition definition in builder.m_Products) store.products.m_Products.Add(new Product(definition));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;
            public Store(IStoreListener listener) { m_Listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// The listener is called before InitiatePurchase returns, whereas the real store
            /// answers later, and the result ProcessPurchase gives is ignored here.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (s_PaidPurchases == 0)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                s_PaidPurchases--;
                product.transactionID = Guid.NewGuid().ToString();
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public enum GooglePurchaseState
    {
        Purchased
    }

    /// <summary>A Google Play purchase as the store reports it.</summary>
    public class GooglePlayReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseTime, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.packageName = packageName;
            this.purchaseToken = purchaseToken;
            purchaseDate = purchaseTime;
            this.purchaseState = purchaseState;
        }

        public string productID { get; }
        public string transactionID { get; }
        public string packageName { get; }
        public string purchaseToken { get; }
        public DateTime purchaseDate { get; }
        public GooglePurchaseState purchaseState { get; }
    }
}
