// Stand-in for OpenIAB (OnePF, OpenIABEventManager), mobile in-app billing: there is no store on this
// machine, so init reports billing not supported and every purchase, query or consume fails.
// Events are raised during the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public int discoveryTimeoutMs = 5000;
        public bool checkInventory = true;
        public int checkInventoryTimeoutMs = 10000;
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public string[] prefferedStoreNames = new string[0];
        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
    }

    public class OpenIAB_Android
    {
        public static string STORE_GOOGLE { get { return "com.google.play"; } }
        public static string STORE_AMAZON { get { return "com.amazon.apps"; } }
        public static string STORE_SAMSUNG { get { return "com.samsung.apps"; } }
    }

    public class SkuDetails
    {
        public string Sku { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
        public string PriceValue { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Purchase
    {
        public string Sku { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
        public string DeveloperPayload { get; set; }
    }

    public class Inventory
    {
        readonly List<SkuDetails> skus = new List<SkuDetails>();
        readonly List<Purchase> purchases = new List<Purchase>();

        public List<SkuDetails> GetAllAvailableSkus()
        {
            return new List<SkuDetails>(skus);
        }

        public List<Purchase> GetAllPurchases()
        {
            return new List<Purchase>(purchases);
        }
    }

    public static class OpenIAB
    {
        const string NotSupported = "Billing is not supported: no store on this device";
        static readonly Dictionary<string, string> skuMap = new Dictionary<string, string>();
        static bool debugLogging;

        public static void enableDebugLogging(bool enabled)
        {
            debugLogging = enabled;
        }

        // Kept as "storeName:storeSku" -> sku, as the store would map them back.
        public static void mapSku(string sku, string storeName, string storeSku)
        {
            skuMap[storeName + ":" + storeSku] = sku;
            if (debugLogging) Debug.Log("OpenIAB: mapped " + sku + " in " + storeName + " to " + storeSku);
        }

        /// <summary>
        /// options are never read here, so no store search, timeout or store key check takes place;
        /// OpenIAB uses them to pick a store and verify purchases.
        /// </summary>
        public static void init(Options options)
        {
            Debug.Log("OpenIAB: " + NotSupported);
            OpenIABEventManager.BillingNotSupported(NotSupported);
        }

        public static void queryInventory(string[] skus)
        {
            OpenIABEventManager.QueryInventoryFailed(NotSupported);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            OpenIABEventManager.PurchaseFailed(3, NotSupported);
        }

        public static void consumeProduct(Purchase purchase)
        {
            OpenIABEventManager.ConsumePurchaseFailed(NotSupported);
        }
    }
}

public class OpenIABEventManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void BillingNotSupported(string error)
    {
        if (billingNotSupportedEvent != null) billingNotSupportedEvent(error);
    }

    internal static void QueryInventoryFailed(string error)
    {
        if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
    }

    internal static void PurchaseFailed(int errorCode, string error)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error);
    }

    internal static void ConsumePurchaseFailed(string error)
    {
        if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error);
    }
}
