// Stand-in for Unity IAP (UnityEngine.Purchasing): configuration, initialization and the controller that
// routes products and purchases between the registered store (IStore) and the game's IStoreListener.
// The standard module brings no store of its own here; a module registering a store (the game's
// Facebook store) is needed, otherwise initialization fails with PurchasingUnavailable.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null) instance = new StandardPurchasingModule();
            return instance;
        }

        /// <summary>
        /// Empty in this stub, so this module registers no store. Unity's StandardPurchasingModule
        /// registers the platform's own store here, such as Google Play or the App Store.
        /// </summary>
        public void Configure(IPurchasingBinder binder)
        {
        }
    }

    public class ConfigurationBuilder : IPurchasingBinder
    {
        internal string storeName;
        internal IStore store;
        internal readonly Dictionary<System.Type, IStoreExtension> extensions = new Dictionary<System.Type, IStoreExtension>();
        readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        // Modules are configured in order; the last store registered is the one used.
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            ConfigurationBuilder builder = new ConfigurationBuilder();
            first.Configure(builder);
            foreach (IPurchasingModule module in rest) module.Configure(builder);
            return builder;
        }

        public List<ProductDefinition> products
        {
            get { return definitions; }
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string specificId = storeIDs == null ? id : storeIDs.SpecificIdFor(storeName, id);
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, specificId, type));
            return this;
        }

        void IPurchasingBinder.RegisterStore(string name, IStore store)
        {
            storeName = name;
            this.store = store;
        }

        void IPurchasingBinder.RegisterExtension<T>(T instance)
        {
            extensions[typeof(T)] = instance;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.store == null)
            {
                Debug.LogWarning("UnityPurchasing: no store registered");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            new PurchasingController(listener, builder).Start();
        }
    }

    internal class PurchasingController : IStoreController, IStoreCallback, IExtensionProvider
    {
        readonly IStoreListener listener;
        readonly ConfigurationBuilder builder;
        readonly ProductCollection productCollection;
        readonly List<ProductDefinition> definitions;
        bool initialized;
        bool purchaseInProgress;
        readonly List<Product> pending = new List<Product>();

        internal PurchasingController(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            this.builder = builder;
            definitions = new List<ProductDefinition>(builder.products);
            productCollection = new ProductCollection(definitions.ConvertAll(d => new Product(d)));
        }

        internal void Start()
        {
            builder.store.Initialize(this);
            builder.store.RetrieveProducts(definitions.AsReadOnly());
        }

        public ProductCollection products
        {
            get { return productCollection; }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            IStoreExtension extension;
            if (builder.extensions.TryGetValue(typeof(T), out extension)) return (T)extension;
            return builder.store is T ? (T)builder.store : default(T);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = productCollection.WithID(productId);
            if (product == null)
            {
                Debug.LogError("UnityPurchasing: unknown product " + productId);
                return;
            }
            InitiatePurchase(product, null);
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, null);
        }

        public void InitiatePurchase(Product product, string payload)
        {
            if (product == null)
            {
                Debug.LogError("UnityPurchasing: trying to purchase a null product");
                return;
            }
            if (!product.availableToPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (purchaseInProgress)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            purchaseInProgress = true;
            builder.store.Purchase(product.definition, payload);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (!pending.Remove(product)) return;
            builder.store.FinishTransaction(product.definition, product.transactionID);
        }

        public void OnSetupFailed(InitializationFailureReason reason)
        {
            if (initialized) return;
            initialized = true;
            listener.OnInitializeFailed(reason);
        }

        // Fills in the products the store knows; the first answer completes initialization.
        public void OnProductsRetrieved(List<ProductDescription> descriptions)
        {
            foreach (ProductDescription description in descriptions)
            {
                Product product = productCollection.WithStoreSpecificID(description.storeSpecificId)
                    ?? productCollection.WithID(description.storeSpecificId);
                if (product == null) continue;
                product.metadata = description.metadata;
                product.availableToPurchase = true;
            }
            if (initialized) return;
            initialized = true;
            if (System.Array.Exists(productCollection.all, p => p.availableToPurchase))
                listener.OnInitialized(this, this);
            else
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
        }

        // The receipt wraps the store's answer as Unity IAP does: {"Store", "TransactionID", "Payload"}.
        // The store is told to finish the transaction once the listener answers Complete, or on
        // ConfirmPendingPurchase after Pending.
        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            purchaseInProgress = false;
            Product product = productCollection.WithStoreSpecificID(storeSpecificId);
            if (product == null)
            {
                Debug.LogError("UnityPurchasing: purchase of unknown product " + storeSpecificId);
                return;
            }
            Dictionary<string, string> unified = new Dictionary<string, string>();
            unified["Store"] = builder.storeName;
            unified["TransactionID"] = transactionIdentifier;
            unified["Payload"] = receipt;
            product.receipt = JsonConvert.SerializeObject(unified);
            product.transactionID = transactionIdentifier;
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                builder.store.FinishTransaction(product.definition, transactionIdentifier);
            }
            else if (!pending.Contains(product))
            {
                pending.Add(product);
            }
        }

        public void OnPurchaseFailed(PurchaseFailureDescription description)
        {
            purchaseInProgress = false;
            Debug.Log("UnityPurchasing: purchase failed, " + description.reason + ": " + description.message);
            Product product = productCollection.WithID(description.productId)
                ?? productCollection.WithStoreSpecificID(description.productId);
            listener.OnPurchaseFailed(product, description.reason);
        }
    }
}
