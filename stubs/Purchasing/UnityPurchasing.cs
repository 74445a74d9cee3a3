// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid. Initialization fails with
// PurchasingUnavailable on a later frame; only a test's own StoreStandIn.Available = true lets it initialize,
// with the configured products and no prices. Nothing is ever purchased (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>Stand-in switch for tests only; the game and the host never set it.</summary>
    public static class StoreStandIn
    {
        public static bool Available;

        internal static void ResetStandIn() => Available = false;
    }

    /// <summary>
    /// Unity IAP also has Subscription.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    /// <summary>
    /// Unity IAP also reports NoProductsAvailable and AppNotKnown, which this stub never gives.
    /// </summary>
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
    }

    /// <summary>
    /// Unity IAP also has Pending, for purchases not yet confirmed.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
    }

    public class ProductCollection
    {
        private readonly List<Product> all;

        internal ProductCollection(List<Product> products) => all = products;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    /// <summary>Store-specific ids of a product: each id with the store names it applies to.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                ids.Add(new KeyValuePair<string, string>(id, store));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The first id in storeIDs becomes storeSpecificId whatever the store. Unity IAP
            // instead picks the id listed for the store in use and falls back to the product id.
            string storeId = storeIDs?.Select(p => p.Key).FirstOrDefault() ?? id;
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInPump.Later(() =>
            {
                if (StoreStandIn.Available)
                {
                    var store = new Store(builder.products);
                    listener.OnInitialized(store, store);
                }
                else
                {
                    listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                }
            });
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public Store(List<Product> configured) => products = new ProductCollection(configured.ToList());

            public ProductCollection products { get; }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            /// <summary>Nothing was ever bought, so there is nothing to restore.</summary>
            public void RestoreTransactions(Action<bool> callback) => StandInPump.Later(() => callback?.Invoke(false));
        }
    }
}
