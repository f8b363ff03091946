// Stand-in for Unity IAP (UnityEngine.Purchasing), the Google Play and Apple billing: not the store. It answers
// from a catalogue of prices that its host gives, fails to set up with no network, and declines every purchase
// unless a test's own call sets it to pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }
    public static class WinRT { public const string Name = "WinRT"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    // A product's id in each store.
    public class IDs
    {
        internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (var store in stores) ids[store] = id; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module is ignored here, whereas in Unity IAP it supplies the stores that the
        /// configuration is built for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id, type = type, storeIDs = storeIDs });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
        internal IDs storeIDs;
    }

    public class ProductMetadata { public string localizedPriceString; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
    }

    public class ProductCollection
    {
        public Product[] all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs { public Product purchasedProduct; }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        // Given by the host: the price of each product, by the game's product id.
        public static Dictionary<string, string> catalogue = new Dictionary<string, string>();
        // Set by a test's own call only: unless it is true, every purchase is declined.
        public static bool pays;
        // The non-consumables paid for, which a restore hands back.
        static readonly HashSet<string> owned = new HashSet<string>();
        static int transactions;

        internal static void Reset()
        {
            pays = false;
            owned.Clear();
        }

        static bool Online { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

        static string StoreName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer: return AppleAppStore.Name;
                case RuntimePlatform.OSXPlayer: return MacAppStore.Name;
                default: return GooglePlay.Name;
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // With no network this fails at once with PurchasingUnavailable, whereas Unity IAP
            // keeps waiting for the network and calls neither method. Unity IAP also answers later
            // rather than inside this call.
            if (!Online)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            var products = builder.products.Select(definition =>
            {
                string id, price;
                definition.storeSpecificId = definition.storeIDs.ids.TryGetValue(StoreName(), out id) ? id : definition.id;
                bool known = catalogue.TryGetValue(definition.id, out price);
                return new Product { definition = definition, availableToPurchase = known, metadata = new ProductMetadata { localizedPriceString = price ?? "" } };
            }).ToArray();
            if (!products.Any(p => p.availableToPurchase))
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new Store { listener = listener, products = new ProductCollection { all = products } };
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void InitiatePurchase(Product product)
            {
                if (!pays || !Online)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                // The receipt here is a plain string of store, store id and a count, not the JSON
                // receipt that Unity IAP gives.
                product.receipt = StoreName() + ":" + product.definition.storeSpecificId + ":" + ++transactions;
                if (product.definition.type != ProductType.Consumable) owned.Add(product.definition.id);
                // The returned result is ignored here, whereas in Unity IAP, Pending keeps the
                // purchase unfinished and hands it to ProcessPurchase again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                foreach (var product in products.all.Where(p => owned.Contains(p.definition.id)))
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                callback(Online);
            }
        }
    }
}
