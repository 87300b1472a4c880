// Stand-in for Unity IAP (UnityEngine.Purchasing): the store listener and controller, the configuration builder and
// the product types the game uses. The store is UnityEngine.Purchasing.StandIn.StoreStandIn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// What the game implements to hear from the store.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    /// <summary>
    /// The initialised store: its products, and purchases.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Access to the store-specific extensions (the game only keeps it).
    /// </summary>
    public interface IExtensionProvider
    {
    }

    /// <summary>
    /// The Microsoft store's configuration, reached through ConfigurationBuilder.Configure.
    /// </summary>
    public interface IMicrosoftConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    /// <summary>
    /// The module of the stores Unity supports.
    /// </summary>
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return Module;
        }
    }

    /// <summary>
    /// The products to sell and the store configurations, handed to UnityPurchasing.Initialize.
    /// </summary>
    public class ConfigurationBuilder
    {
        private readonly IMicrosoftConfiguration _microsoftConfiguration = new MicrosoftConfiguration();

        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The store configuration of type T: the Microsoft store's is the only one.
        /// </summary>
        public T Configure<T>()
        {
            return (T)_microsoftConfiguration;
        }

        /// <summary>
        /// Adds a product whose store-specific id is its id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id));
            return this;
        }

        private class MicrosoftConfiguration : IMicrosoftConfiguration
        {
            public bool useMockBillingSystem { get; set; }
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Sets up the store with the builder's products; the listener hears on a later frame.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.Products.Select(StoreStandIn.ListProduct).ToArray();
            Engine.Post(() =>
            {
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }

                StoreController controller = new StoreController(listener, new ProductCollection(products));
                listener.OnInitialized(controller, controller);
            });
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// The store answers on a later frame: paid (ProcessPurchase) only when a test has set it to pay,
            /// otherwise declined (OnPurchaseFailed with PaymentDeclined).
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                bool paid = StoreStandIn.IsPaying;
                Engine.Post(() =>
                {
                    if (paid)
                    {
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                });
            }
        }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }

        /// <summary>
        /// The product with this id, or null.
        /// </summary>
        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }

        /// <summary>
        /// The product's id in the store: the same as its id.
        /// </summary>
        public string storeSpecificId
        {
            get { return id; }
        }
    }

    /// <summary>
    /// The store's listing of a product.
    /// </summary>
    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string currencyCode)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Imported by IAPManager; nothing from it is used (the game validates no receipt). A namespace exists for
    // another assembly only through a type declared in it.
    internal static class NamespaceMarker
    {
    }
}
