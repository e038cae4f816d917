using UnityEngine;
using System.Collections.Generic;

using OnePF;

using SimpleJSON;

using System.Text;

/// <summary>
/// This script initializes IAB manager and sets up the callbacks for its events.
/// </summary>
public abstract class IABManager : MonoBehaviour
{
	/// <summary>
	/// Used as the Google Play store key when options are built, so it must be set before Start
	/// runs Init.
	/// </summary>
	public string publicKey;

	/// <summary>
	/// Set only by the billing-supported callback; purchase, query and price lookups do nothing
	/// until then.
	/// </summary>
	protected bool isInited;
	/// <summary>
	/// Filled by a successful inventory query; null until then, so price lookups rely on isInited
	/// being true only after that query.
	/// </summary>
	protected List<SkuDetails> storeDefinedProducts;	// Stores sku details defined by IAB
	protected List<IABProduct> products;
	protected Options options;

	protected abstract void SetProducts();
	protected abstract void BillingNotSupportedEvent(string error);
	protected abstract void QueryInventoryFailedEvent(string error);
	protected abstract void PurchaseSucceededEvent(Purchase purchase);
	protected abstract void PurchaseFailedEvent(int errorCode, string errorMessage);
	protected abstract void ConsumePurchaseSucceededEvent(Purchase purchase);
	protected abstract void ConsumePurchaseFailedEvent(string error);
	protected abstract void QueryInventorySuccess(List<Purchase> nonConsumablePurchases);
	protected abstract void BillingSupported();
	protected virtual void PurchaseRequestedEvent(string sku) { }
	protected virtual void PurchasePendingEvent(Purchase purchase) { }

	private void RegisterEvents() 
	{
		OpenIABEventManager.billingSupportedEvent += BillingSupportedEvent; // Billing is supported on this device
		OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEvent; // Billing is not supported on this device
		OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceededEvent; // Query inventory succeeded
		OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEvent; // Query inventory failed
		OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent; // Purchase succeeded
		OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent; // Purchase failed
		OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent; // Consume succeeded
		OpenIABEventManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent; // Consume failed
	}
	
	/// <summary>
	/// Unregister the event callbacks
	/// </summary>
	private void UnRegisterEvents() 
	{
		OpenIABEventManager.billingSupportedEvent -= BillingSupportedEvent; // Billing is supported on this device
		OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEvent; // Billing is not supported on this device
		OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent; // Query inventory succeeded
		OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent; // Query inventory failed
		OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent; // Purchase succeeded
		OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent; // Purchase failed
		OpenIABEventManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent; // Consume succeeded
		OpenIABEventManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent; // Consume failed
	}

	/// <summary>
	/// Billing is only started on iOS and Android; elsewhere no events are registered and isInited
	/// stays false.
	/// </summary>
	public virtual void Start()
	{
		// Kept across scene loads so the store callbacks keep a live receiver.
		DontDestroyOnLoad(this);
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Syreza.Environment.CurrentEnvironmentType == Syreza.EnvironmentType.Development) {
				OpenIAB.enableDebugLogging(true);
			}
			
			RegisterEvents(); // Register the callbacks
			Init();
		}
	}

	void Awake()
	{
	}
	
	/// <summary>
	/// Calls OpenIAB to initialize, using the developer-defined options and product SKUs
	/// </summary>
	protected void Init()
	{
		// Guards against building the product list and calling OpenIAB.init twice.
		if(!isInited) {
			products = new List<IABProduct>();
			
			// !!! IMPORTANT: initialize options first
			SetOptions();
			// Subclasses fill products here; an empty list is reported as billing not supported
			// and init is skipped.
			SetProducts();
	
			if (products.Count == 0)
			{
				BillingNotSupportedEvent("No products specified! No products specified in implementation of SetProducts()?");
				return;
			}

			// !!!IMPORTANT: initialize mapping prior to products
			MapSKUs();

			// Init OpenIAB
			OpenIAB.init(options);
		}
	}
	
	/// <summary>
	/// Event handlers are static subscriptions and stay attached until this is called.
	/// </summary>
	public void DeInit()
	{
		UnRegisterEvents();
	}

	/// <summary>
	/// Purchases a product marked with the given SKU string
	/// </summary>
	/// <param name="sku">The SKU of the product to purchase</param>
	public void PurchaseProduct(string sku)
	{
		Debug.Log ("I will try to purchase the product with sku " + sku);
		if (isInited)
		{
			// Ignored silently when billing has not been reported as supported.
			OpenIAB.purchaseProduct(sku, string.Empty);
		}
	}
	
	/// <summary>
	/// Queries the inventory to determine if the user already has purchased products
	/// </summary>
	public void QueryInventory()
	{
		if (isInited)
		{
			string[] productIDs = new string[products.Count];
			for(int i = 0; i < products.Count; i++) {
				productIDs[i] = products[i].GetProductID();
			}
			
			OpenIAB.queryInventory(productIDs);
		}
	}

	/// <summary>
	/// Not guarded by isInited, unlike purchase and query.
	/// </summary>
	public void ConsumeProduct(Purchase purchase) {
		OpenIAB.consumeProduct(purchase);
	}

	public List<SkuDetails> GetStoreDefinedProducts() {
		return storeDefinedProducts;
	}

	/// <summary>
	/// Returns "PriceValue CurrencyCode", for example "0.99 USD"; an empty string means no match or
	/// not yet initialised.
	/// </summary>
	public string GetStorePrice(string sku) {
		if(isInited) {
			foreach(SkuDetails detail in storeDefinedProducts) {
				if(detail.Sku.Equals(sku)) {
					Debug.Log ("I will return '" + detail.PriceValue + " "+ detail.CurrencyCode + "' as label");
					return detail.PriceValue + " " + detail.CurrencyCode;
				}
			}
		}
		Debug.LogError ("IABManager :: GetStorePrice() - No Sku matches sku argument.");
		return string.Empty;
	}

	public string GetStoreCurrency(string sku){
		if (isInited) {
			foreach (SkuDetails detail in storeDefinedProducts) {
				if (detail.Sku.Equals (sku)) {
					return detail.CurrencyCode;
				}
			}
						
		}
		Debug.LogError ("IABManager :: GetStoreCurrency() - No Sku matches sku argument.");
		return null;
	}
	
	/// <summary>
	/// float.Parse uses the current culture, so a price such as "0,99" depends on the device
	/// locale; returns 0 when nothing matches.
	/// </summary>
	public float GetStoreValue(string sku){
		if (isInited) {
			foreach (SkuDetails detail in storeDefinedProducts) {
				if (detail.Sku.Equals (sku)) {
					return float.Parse(detail.PriceValue);
				}
			}
		}
		Debug.LogError ("IABManager :: GetStoreCurrency() - No Sku matches sku argument.");
		return 0f;
	}
		
	public bool IsInited() {
		return isInited;
	}
	
	/// <summary>
	/// Maps a items SKU with store
	/// </summary>
	protected void MapSKUs() 
	{
		foreach (IABProduct product in products)
		{
			product.MapSelf();
		}
	}
	
	/// <summary>
	/// Sets the options for IAB
	/// </summary>
	protected void SetOptions()
	{
		options = new Options();
		// Overrides for default values
		options.checkInventoryTimeoutMs = 20000;
		options.discoveryTimeoutMs = 10000;
		options.checkInventory = true;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

		// Prefered stores
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };

		// Only Google has a verification key here, matching the single preferred store.
		options.storeKeys = new Dictionary<string, string> {
			{OpenIAB_Android.STORE_GOOGLE, publicKey}
		};
		
		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
	}

	/// <summary>
	/// Wraps the receipt JSON and signature in a JSON object and returns it as UTF-8 Base64.
	/// </summary>
	protected string GetVerificationString(Purchase purchase)
	{
		JSONNode verification = new JSONClass();
		verification["SKPaymentTransactionReceiptSignedData"] = purchase.OriginalJson;
		verification["SKPaymentTransactionReceiptSignature"] = purchase.Signature;
		
		byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(verification.ToString());
		string encodedText = System.Convert.ToBase64String(bytesToEncode);

		return encodedText;
	}
	
	/// <summary>
	/// One purchasable item with its per-store SKU mapping; consumables are consumed automatically
	/// when found in inventory.
	/// </summary>
	protected class IABProduct 
	{
		bool consumable;
		string productID;
		
		Dictionary<string, string> storeSKUs;
		
		public IABProduct(string productID, bool consumable) 
		{
			this.productID = productID;
			this.consumable = consumable;
			storeSKUs = new Dictionary<string, string>();
		}
		
		public string GetProductID()
		{
			return productID;
		}
		
		public void SetStoreSKU(string storeName, string storeSKU)
		{
			// A second SKU for the same store is logged and ignored; the first one wins.
			if (storeSKUs.ContainsKey(storeName)) 
			{
				Debug.LogError(productID + " already contains " + storeName + " SKU " + storeSKU);
				return;
			}

			storeSKUs.Add (storeName, storeSKU);
		}
		
		public Dictionary<string, string> GetStoreSKUs()
		{
			return storeSKUs;
		}
		
		/// <summary>
		/// Determines whether this particular IAB Product instance is the product identified by the given SKU
		/// </summary>
		/// <returns>
		/// Whether this is the IAB product or not
		/// </returns>
		/// <param name='sku'>
		/// The SKU in question
		/// </param>
		public bool IsProduct(string sku) 
		{
			return productID.Equals(sku);
		}
		
		/// <summary>
		/// Maps itself with the given store
		/// </summary>
		public void MapSelf()
		{
			foreach(KeyValuePair<string, string> kvp in storeSKUs)
			{
				Debug.Log ("IABManager :: Mapping " + productID + " in " + kvp.Key + " to " + kvp.Value);
				OpenIAB.mapSku(productID, kvp.Key, kvp.Value);
			}
		}

		public bool IsConsumable() {
			return consumable;
		}
	}

	/// <summary>
	/// Inventory is queried right after billing is confirmed, so earlier purchases are restored at
	/// startup.
	/// </summary>
	protected void BillingSupportedEvent()
	{
		isInited = true;
		BillingSupported();
		QueryInventory();
	}

	/// <summary>
	/// Consumables still owned are consumed here rather than reported, so only non-consumables
	/// reach QueryInventorySuccess.
	/// </summary>
	protected void QueryInventorySucceededEvent(Inventory inventory)
	{

		storeDefinedProducts = inventory.GetAllAvailableSkus();
		List<Purchase> purchases = inventory.GetAllPurchases();
		List<Purchase> nonConsumablePurchases = new List<Purchase>();

		foreach(Purchase purchase in purchases)
		{
			if(IsConsumableProduct(purchase.Sku)) {
				ConsumeProduct(purchase);
			} else {
				nonConsumablePurchases.Add(purchase);
			}
		}
		
		QueryInventorySuccess(nonConsumablePurchases);
	}

	/// <summary>
	/// Matches by product ID, so an unknown SKU counts as non-consumable.
	/// </summary>
	protected bool IsConsumableProduct(string sku) {
		foreach(IABProduct product in products)
		{
			if (product.IsProduct(sku) && product.IsConsumable())
			{
				return true;
			}
		}
		return false;
	}
}
