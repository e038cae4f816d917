/*
 * Runs in-app billing for hint packs on Android and iPhone, on top of the IABManager base class,
 * whose fields (products, storeDefinedProducts, isInited) it reads and writes. Start waits for a
 * RequestCommerceDetails request to come back before calling Init. SetProducts turns
 * Commerce.HintProducts into store products under generated ids. A successful purchase is verified
 * by the server before the item is consumed. Consumption refreshes hints, reports revenue in EUR
 * and requests products again. GetProductsForStore builds the list of ProductModel entries for the
 * shop screen from the same products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TorroVel;
using Fenlera;
using OnePF;
using Spitfire;
using UnityEngine;
using QueueExecutor = Spitfire.QueueExecutor;

namespace Syreza
{
    /// <summary>
    /// Mirrors the base class billing callbacks into four public events that other code can
    /// subscribe to for init and purchase results.
    /// </summary>
    public class GeniusIABManager : IABManager
    {
        /// <summary>
        /// Supplies per-product labels, offer and badge settings, looked up by the commerce product
        /// name in GetProductsForStore.
        /// </summary>
        [SerializeField] private ProductConfigManager productConfigManager;
        /// <summary>
        /// Generated ids in the order SetProducts created them. GetProductsForStore walks this
        /// list, so it has to be filled before the shop is built.
        /// </summary>
        [HideInInspector] public List<string> productIds = new List<string>();

        /// <summary>
        /// Raised after a successful inventory query. It is not raised when billing is merely
        /// reported as supported.
        /// </summary>
        public event Action OnInitializationSucceeded;
        public event Action OnInitializationFailed;
        public event Action OnPurchaseSucceeded;
        public event Action OnPurchaseFailed;

        private void Awake() { }

        /// <summary>
        /// base.Start() runs first so the base class is set up before the early return for other
        /// platforms.
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Billing runs only on the phones; elsewhere the store is never set up.
            if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) return;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Extra billing logs are turned on only for the Config environment type.
                if (Environment.CurrentEnvironmentType == EnvironmentType.Config)
                {
                    OpenIAB.enableDebugLogging(true);
                }
            }
            // Init is not called right away. It runs each time a RequestCommerceDetails response
            // arrives, so the hint product data is in place before products are built from it.
            QueueExecutor.ListenToRequests((type, response) =>
            {
                Debug.Log("*** InitIABManager - ListenToRequests");
                Init();
            }, typeof(RequestCommerceDetails));
        }

        /// <summary>
        /// Both lists are cleared first, so repeated calls rebuild the products rather than append
        /// duplicates.
        /// </summary>
        protected override void SetProducts()
        {
            productIds.Clear();
            products.Clear();
            // The counter is passed by ref so StoreProducts can advance it for each hint product.
            int index = 0;
            IList<CommerceProduct> hintProducts = Commerce.HintProducts;
            StoreProducts(hintProducts, ref index);
        }
        

        /// <summary>
        /// Each hint product gets a base entry whose store SKU is the product name. If it has a
        /// foreignId, it also gets an offer entry whose store SKU is that foreignId. Both are
        /// registered under the current store name only.
        /// </summary>
        private void StoreProducts(IList<CommerceProduct> hintProducts, ref int i)
        {
            foreach (var product in hintProducts)
            {
                string attributeName = GetStoreName();
                // Ids follow the position in the hint list: the first product is "pack_0", the
                // second "pack_1", and so on.
                string productId = "pack_" + i;

                IABProduct iabProduct = new IABProduct(productId, true);
                iabProduct.SetStoreSKU(attributeName, product.name);
                products.Add(iabProduct);
                productIds.Add(productId);
                
                //Fetching offer skus
                if (!string.IsNullOrEmpty(product.foreignId))
                {
                    // An offer entry shares its base number, so the second product's offer becomes
                    // "pack_1_foreignId".
                    string offerProductId = productId + "_foreignId";
                    IABProduct offerProduct = new IABProduct(offerProductId, true);
                    offerProduct.SetStoreSKU(attributeName, product.foreignId);
                    products.Add(offerProduct);
                    productIds.Add(offerProductId);
                }
                // The counter goes up once per hint product, not once per IABProduct, so offer
                // entries never use up a number.
                i++;
            }
        }

        protected override void PurchaseRequestedEvent(string sku)
        {
        }
        
        protected override void PurchasePendingEvent(Purchase purchase)
        {

        }

        protected override void BillingSupported()
        {
            Debug.Log("Billing supported event");
        }
        
        protected override void BillingNotSupportedEvent(string error)
        {
            // Clearing isInited makes a later purchase skip the store price lookup and report a
            // price of 0.
            isInited = false;
            Debug.LogError(name + " Billing not supported! Error: " + error);
            OnInitializationFailed?.Invoke();
        }

        protected override void QueryInventorySuccess(List<Purchase> nonConsumablePurchases)
        {
            Debug.Log("Query Inventory Success");
            if (nonConsumablePurchases != null)
            {
                foreach (Purchase purchase in nonConsumablePurchases)
                {
                    Debug.Log("nonconsumable pruchases list contains " + purchase.Sku);
                }
            }

            // Success is signalled here, after the inventory query, even when the non-consumable
            // list is null or empty.
            OnInitializationSucceeded?.Invoke();
        }

        protected override void QueryInventoryFailedEvent(string error)
        {
            isInited = false;
            Debug.LogError(name + " Failed to query inventory! Error: " + error);
            OnInitializationFailed?.Invoke();
        }

        /// <summary>
        /// Works out the price, currency and level for the purchase, then asks the server to verify
        /// it. The item is consumed only if the server accepts it.
        /// </summary>
        protected override void PurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("Purchase: purchase succeded!");
            
            string sku = purchase.Sku;
            // Maps the generated id back to its hint product. The result can be null when the id
            // or its store SKU is unknown, and it is passed to the server as is.
            CommerceProduct commerceProduct = ProductForHintPack(sku);
            if (commerceProduct != null && commerceProduct.walletAmount != null)
            {
                Debug.Log("Purchased product: " +  commerceProduct.name + ", wallet amount: " + commerceProduct.walletAmount + ", receipt = " + purchase.DeveloperPayload);
            }
            
            // Price and currency keep these defaults when billing is not inited or no store
            // product matches the sku. The loop does not break, so if several products match, the
            // last one wins.
            string currency = string.Empty;
            int price = 0;
            if (isInited)
            {
                foreach (var product in storeDefinedProducts)
                {
                    if (product.Sku.Equals(sku))
                    {
                        // When the store gives neither a numeric price nor a currency code, the
                        // price comes from the formatted price text. Letters are removed, the
                        // first character is dropped, and the currency is taken from the phone
                        // locale. For example, "$0.99" becomes "0.99", which gives 99.
                        if (string.IsNullOrEmpty(product.PriceValue) && string.IsNullOrEmpty(product.CurrencyCode))
                        {
                            string priceStr = Regex.Replace(product.Price, "[a-z]|[A-Z]", string.Empty);
                            price = Mathf.RoundToInt(float.Parse(priceStr.Substring(1)) * 100);
                            currency = CurrencyHelper.GetCurrencyCode(AppUtils.GetPhoneLocale());
                        }
                        else
                        {
                            Debug.Log("Price: " + product.PriceValue + " Currency: " + product.CurrencyCode);
                            // Prices are sent in hundredths. A PriceValue of "4.99" is rounded to
                            // 499.
                            price = Mathf.RoundToInt(float.Parse(product.PriceValue) * 100);
                            currency = product.CurrencyCode;
                        }
                    }
                }
            }
            
            Debug.Log("Price - " + price + ", Currency - " + currency);

            // Pack and level are packed into one number as pack*100+level. Pack 3, level 7 gives
            // 307.
            int levelId = Singleton<UserProperties>.Instance.playerProgress.GetCurrentPack() * 100
                          + Singleton<UserProperties>.Instance.playerProgress.GetCurrentLevelInPack();

            string verificationString = GetVerificationString(purchase);

            // Nothing is consumed until the server answers. On failure the item stays unconsumed,
            // the failure event fires and an error snackbar is shown.
            Commerce.VerifyHintInAppPurchase(commerceProduct, verificationString, price, currency, levelId, verificationSucess =>
            {
                if (verificationSucess)
                {
                    Debug.Log("Purchase: Server Verification success");
                    Singleton<UserProperties>.Instance.IsPayer = true;
                    TriggerPurchaseSuccededEvent();
                    // Only consumable skus are consumed. Consuming one leads on to
                    // ConsumePurchaseSucceededEvent or ConsumePurchaseFailedEvent.
                    if (IsConsumableProduct(purchase.Sku))
                    {
                        ConsumeProduct(purchase);
                    }
                }
                else
                {
                    Debug.LogError("Purchase: Server Verification failed!");
                    TriggerPurchaseFailedEvent();
                    SnackbarData data = new SnackbarData
                    {
                        message = "Verification failed. Please contact our support.",
                        type = SnackbarType.Error
                    };
                    Singleton<SnackbarManager>.Instance.Show(data);
                }
            });
        }

        private void TriggerPurchaseSuccededEvent()
        {
            OnPurchaseSucceeded?.Invoke();
        }

        private void TriggerPurchaseFailedEvent()
        {
            OnPurchaseFailed?.Invoke();
        }

        protected override void PurchaseFailedEvent(int errorCode, string errorMessage)
        {
            TriggerPurchaseFailedEvent();
            Debug.LogException(new UnityException(name + " Failed to purchase! ErrorCode: " + errorCode + ", Error: " +
                                                  errorMessage));
        }

        /// <summary>
        /// Runs after the store has consumed the item. The hint count is refreshed and shown first,
        /// then revenue is tracked, then the product list is requested again.
        /// </summary>
        protected override void ConsumePurchaseSucceededEvent(Purchase purchase)
        {
            Debug.Log("Consume Purchase Succeeded Event");
            Commerce.UpdateAvailableHints();

            string sku = purchase.Sku;
            // If the sku cannot be mapped to a hint product, this returns 0 and the snackbar shows
            // zero hints.
            int availableHints = GetNrOfHintsForHintPack(sku);
            SnackbarHelper.ShowNewHintsEarned(availableHints);

            RequestExchangeRate exchangeReqest = new RequestExchangeRate();
            // The exchange rate is requested for the currency of the purchased sku.
            exchangeReqest.purchaseCurrency = GetStoreCurrency(sku);

            QueueExecutor.QueueRequest(exchangeReqest, (exchangeRate, error) =>
            {
                if (error == null)
                {
                    // Revenue is tracked only if the exchange request succeeds. The store value is
                    // divided by the returned rate to give an EUR amount, so a failed request
                    // tracks nothing.
                    float eurPrice = GetStoreValue(sku) / exchangeRate.rate;
                    TrackingUtils.TrackRevenue(eurPrice, "EUR");
                }
            });
            
            // This request is queued right after the exchange rate request and does not wait for
            // its callback.
            Commerce.RequestProducts();
        }

        protected override void ConsumePurchaseFailedEvent(string error)
        {
            Debug.LogException(new UnityException(name + " Failed to consume! Error: " + error));
            SnackbarData data = new SnackbarData
            {
                message = "Oops, something went wrong. Please restart the game to try again.",
                type = SnackbarType.Error
            };
            Singleton<SnackbarManager>.Instance.Show(data);
        }

        /// <summary>
        /// Picks the store key from the store the Android app was installed from. Any store other
        /// than the two checked here falls back to STORE_GOOGLE. SetProducts and ProductForHintPack
        /// both use this key, so they must agree.
        /// </summary>
        public string GetStoreName()
        {
            string storeName;
            if (Environment.Instance.AndroidInstalledFrom == AndroidStore.Amazon)
            {
                storeName = OpenIAB_Android.STORE_AMAZON;
            }
            else if (Environment.Instance.AndroidInstalledFrom == AndroidStore.Samsung)
            {
                storeName = OpenIAB_Android.STORE_SAMSUNG;
            }
            else
            {
                storeName = OpenIAB_Android.STORE_GOOGLE;
            }

            return storeName;
        }

        /// <summary>
        /// Returns false when storeDefinedProducts is null or has no entry with this sku.
        /// </summary>
        public bool IsProductAvailableInStore(string sku)
        {
            if (storeDefinedProducts != null)
            {
                foreach (var product in storeDefinedProducts)
                {
                    if (sku.Equals(product.Sku)) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works in two steps. First it finds the generated id's store SKU for the current store.
        /// Then it looks for the hint product whose name or foreignId equals that SKU. It returns
        /// null if either step finds nothing.
        /// </summary>
        public CommerceProduct ProductForHintPack(string sku)
        {
            string storeName = GetStoreName();
            string productSKU = string.Empty;
            CommerceProduct commerceProduct = null;

            foreach (IABProduct product in products)
            {
                if (product.GetProductID() == sku)
                {
                    productSKU = product.GetStoreSKUs()[storeName];
                    break;
                }
            }

            // An empty SKU here means the id was not found, so the hint list is not searched.
            if (string.IsNullOrEmpty(productSKU))
                return commerceProduct;

            foreach (CommerceProduct cp in Commerce.HintProducts)
            {
                // Matching on foreignId as well lets offer ids ("pack_n_foreignId") map to the
                // same hint product as their base id.
                if (cp.name == productSKU || cp.foreignId == productSKU)
                {
                    commerceProduct = cp;
                    break;
                }
            }

            return commerceProduct;
        }

        /// <summary>
        /// Returns the wallet amount of the hint pack as a whole number of hints, or 0 if there is
        /// no matching product.
        /// </summary>
        private int GetNrOfHintsForHintPack(string sku)
        {
            Debug.Log("at GetNrOfHintsForHintPack, the sku is " + sku);

            CommerceProduct commerceProduct = ProductForHintPack(sku);
            if (commerceProduct != null)
            {
                Debug.Log("The product with sku " + sku + " has " + commerceProduct.name + " and " +
                          commerceProduct.walletAmount.amount);

                // The cast drops any fractional part of the wallet amount.
                int nrOfHints = (int) commerceProduct.walletAmount.amount;
                return nrOfHints;
            }

            Debug.Log("at GetNrOfHintsForHintPack, the product was null");
            return 0;
        }

        /// <summary>
        /// Only ids that the store actually reported are listed. Labels and badges come from
        /// productConfigManager. Offer products whose campaign is not running are left out. The
        /// result is sorted by store value and has replaced products removed.
        /// </summary>
        public IList<ProductModel> GetProductsForStore()
        {
            Localization localization = Singleton<Localization>.Instance;
            IList<ProductModel> productModels = new List<ProductModel>();
            // Collects the commerce names that active offers replace. They are filtered out once
            // all products have been built.
            List<string> replacementSkus = new List<string>();
            foreach (var productId in productIds)
            {
                // ProductForHintPack is called only for ids the store knows, and its result is
                // then used without a null check.
                if (IsProductAvailableInStore(productId))
                {
                    CommerceProduct commerceProduct = ProductForHintPack(productId);

                    ProductModel product = new ProductModel
                    {
                        productId = productId,
                        sku = commerceProduct.name,
                        priceText = GetStorePrice(productId),
                        labelText = GetNrOfHintsForHintPack(productId) + " " + localization.GetString("main_stats_hints")
                    };

                    // Without a config, the product keeps its default "amount + hints" label and
                    // gets no offer handling or badge.
                    if (productConfigManager.HasConfig(commerceProduct.name))
                    {
                        ProductConfig productConfig = productConfigManager.GetConfig(commerceProduct.name);
                        if (!productConfig.Label.IsNullOrEmpty())
                        {
                            // Fills the {hint_amount} and {hint_text} placeholders, so a label of
                            // "{hint_amount} {hint_text}" reads as the count followed by the
                            // localized word for hints.
                            product.labelText = productConfig.Label
                                .Replace("{hint_amount}", string.Empty + GetNrOfHintsForHintPack(productId))
                                .Replace("{hint_text}", localization.GetString("main_stats_hints"));
                        }

                        if (productConfig.HasOffer())
                        {
                            // An offer product stays in the list only while a campaign is running
                            // for it. It can then hide the product named in ReplacementSku.
                            if (Commerce.HasOfferCampaignForProduct(commerceProduct))
                            {
                                OfferConfig offerConfig = productConfig.OfferConfig;
                                if (offerConfig.IsReplacementProduct)
                                {
                                    replacementSkus.Add(offerConfig.ReplacementSku);
                                }
                            }
                            else
                            {
                                Debug.Log("Got offer product in product list, but no associated offer campaign found");
                                // Nothing is added for this id, and its replacement sku is not
                                // recorded either.
                                continue; // Do not add this product.
                            }
                        }

                        if (productConfig.HasBadge())
                        {
                            BadgeConfig badgeConfig = productConfig.BadgeConfig;
                            ProductBadgeModel productBadgeModel = new ProductBadgeModel
                            {
                                image = badgeConfig.Image,
                                imageUrl = badgeConfig.ImageUrl
                            };
                            productBadgeModel.SetBackgroundColor(badgeConfig.BackgroundColor);
                            if (!badgeConfig.Label.IsNullOrEmpty())
                            {
                                // A literal badge label takes priority. A LabelKey is used only
                                // when no literal label is set, and it is localized in upper case.
                                productBadgeModel.labelText = badgeConfig.Label;
                            }
                            else if (!badgeConfig.LabelKey.IsNullOrEmpty())
                            {
                                productBadgeModel.labelText = localization.GetUpperCaseString(badgeConfig.LabelKey);
                            }

                            product.badgeModel = productBadgeModel;
                        }
                    }

                    productModels.Add(product);
                }
            }

            // Sorts from the lowest store value to the highest.
            productModels = productModels.OrderBy(product => GetStoreValue(product.productId)).ToList();
            // Removes every product whose commerce name matches a replacement sku. For example, if
            // an active offer has ReplacementSku "pack_small", the regular "pack_small" entry is
            // hidden while the offer is shown.
            return productModels.Where(product => !replacementSkus.Any(offerSku => offerSku == product.sku)).ToList();
        }
    }
}
