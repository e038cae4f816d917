using System;
using System.Collections.Generic;
using TorroVel;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Fenlera
{
    /// <summary>
    /// Sells the backend's hint products through Unity IAP; on the web build the store is the
    /// Facebook one. A purchase counts only once the server has verified it: each result is
    /// published as a PurchaseResult.
    /// </summary>
    public abstract class IAPManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Brings the Facebook store to Unity IAP, as its own store and as an extension.
        /// </summary>
        private class FacebookStoreModule : AbstractPurchasingModule
        {
            public override void Configure()
            {
                var store = new FacebookStore();
                RegisterStore("Facebook Store", store);
                BindExtension(store);
            }
        }

        private IStoreController m_controller;
        private FacebookStore m_facebookStore;
        private bool m_isInitializing;

        protected abstract void FetchCommerceProducts(Action onCommerceProductsReceived);

        protected abstract List<CommerceProduct> GetAllCommerceProducts();

        protected abstract void ServerVerifyPurchase(CommerceProduct product, string receipt,
            string receiptTransactionId, int price, string currency, Action<bool> onServerVerificationSuccess);

        /// <summary>
        /// Mobile builds only: whether the Android build was installed from Amazon's store.
        /// </summary>
        protected abstract bool IsAmazon();

        private void Start()
        {
            FetchCommerceProducts(InitializePurchasing);
        }

        /// <summary>
        /// The products the store has priced, once it is initialized.
        /// </summary>
        public Product[] GetProducts()
        {
            return Array.FindAll(m_controller.products.all, p => p.availableToPurchase);
        }

        public void BuyProduct(string productId)
        {
            if (m_controller == null)
            {
                OnPurchaseFailed(productId, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            m_controller.InitiatePurchase(productId);
        }

        /// <summary>
        /// Runs once; a failed setup is tried again on the next commerce products.
        /// </summary>
        private void InitializePurchasing()
        {
            if (m_controller != null || m_isInitializing)
            {
                return;
            }
            m_isInitializing = true;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(
                Application.platform == RuntimePlatform.WebGLPlayer ? (IPurchasingModule)new FacebookStoreModule() : StandardPurchasingModule.Instance());
            foreach (CommerceProduct product in GetAllCommerceProducts())
            {
                builder.AddProduct(product.name, ProductType.Consumable);
                if (!string.IsNullOrEmpty(product.foreignId))
                {
                    builder.AddProduct(product.foreignId, ProductType.Consumable);
                }
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_isInitializing = false;
            m_controller = controller;
            m_facebookStore = extensions.GetExtension<FacebookStore>();
            ProductModelFactory.Initialize(this);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            m_isInitializing = false;
            Debug.LogError("[IAPManager] Initialization failed: " + error);
        }

        /// <summary>
        /// An asynchronous payment is left for the server to confirm. Any other is verified by the
        /// server first, and the store is told to finish it only once verified.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            string sku = product.definition.id;
            CommerceProduct commerceProduct = GetCommerceProduct(sku);
            long hints = (long)commerceProduct.walletAmount.amount;

            if (m_facebookStore != null && m_facebookStore.IsCurrentPurchaseAsynchronous())
            {
                MessageBroker.Default.Publish(new PurchaseResult(sku, true, hints, true, PurchaseFailureReason.Unknown));
                return PurchaseProcessingResult.Complete;
            }

            // Prices go to the server in hundredths, e.g. 4.99 as 499.
            int price = (int)Math.Round(product.metadata.localizedPrice * 100);
            ServerVerifyPurchase(commerceProduct, product.receipt, product.transactionID, price,
                product.metadata.isoCurrencyCode, verified =>
                {
                    if (verified)
                    {
                        m_controller.ConfirmPendingPurchase(product);
                    }
                    MessageBroker.Default.Publish(new PurchaseResult(sku, verified, hints, false,
                        verified ? PurchaseFailureReason.Unknown : PurchaseFailureReason.SignatureInvalid));
                });
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            OnPurchaseFailed(product == null ? null : product.definition.id, reason);
        }

        private void OnPurchaseFailed(string sku, PurchaseFailureReason reason)
        {
            Debug.Log("[IAPManager] Purchase of " + sku + " failed: " + reason);
            MessageBroker.Default.Publish(new PurchaseResult(sku, false, 0, false, reason));
        }

        /// <summary>
        /// An offer variant (the foreignId) is the product it is an offer on.
        /// </summary>
        public CommerceProduct GetCommerceProduct(string sku)
        {
            return GetAllCommerceProducts().Find(p => p.name == sku || p.foreignId == sku);
        }
    }
}
