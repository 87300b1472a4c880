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
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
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
    /// A store module given to ConfigurationBuilder.Instance.
    /// </summary>
    public interface IPurchasingModule
    {
    }

    /// <summary>
    /// A store's configuration, reached through ConfigurationBuilder.Configure.
    /// </summary>
    public interface IStoreConfiguration
    {
    }

    public interface IMicrosoftConfiguration : IStoreConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    /// <summary>
    /// The module of the stores Unity supports.
    /// </summary>
    public class StandardPurchasingModule : IPurchasingModule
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
        private readonly IStoreConfiguration[] _configurations = {new MicrosoftConfiguration()};

        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return _configurations.OfType<T>().First();
        }

        /// <summary>
        /// Adds a product whose store-specific id is its id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, id, type));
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
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    /// <summary>
    /// The store's listing of a product.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string currencyCode)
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
