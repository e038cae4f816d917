/*
 * Configures in-app hint-pack purchases on top of IABManager. SetProducts pairs each product in
 * Commerce.BuyHintProducts, in list order, with one of four inspector-set SKUs, and registers it
 * under a Google store SKU equal to the product's name. When a purchase succeeds, it is consumed
 * if consumable, priced from the store-defined products, and sent with its verification string,
 * price in cents, currency and a level number for server verification. A verified purchase asks
 * Commerce to update available hints, shows a toast with the pack's hint count, and converts the
 * price to US dollars through an exchange-rate request for revenue tracking.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using OnePF;
using TorroVel;
using Spitfire;

namespace WordGenius
{
	public class GeniusIABManager : IABManager
	{
		/// <summary>
		/// Matched by position to the first four entries of Commerce.BuyHintProducts; any later
		/// product is registered with a null ID.
		/// </summary>
		public string hintPack1SKU;
		public string hintPack2SKU;
		public string hintPack3SKU;
		public string hintPack4SKU;

		protected override void SetProducts () {
			IList<CommerceProduct> products = Commerce.BuyHintProducts;
			int hintPackIndex = 0;
			foreach(CommerceProduct product in products) {
				string hintPackSKU = null;
				if(hintPackIndex == 0) {
					hintPackSKU = hintPack1SKU;
				} else if (hintPackIndex == 1) {
					hintPackSKU = hintPack2SKU;
				} else if (hintPackIndex == 2) {
					hintPackSKU = hintPack3SKU;
				} else if (hintPackIndex == 3) {
					hintPackSKU = hintPack4SKU;
				}

				string theStoreName = OpenIAB_Android.STORE_GOOGLE;
				bool managedByStore = true;
				IABProduct iabProduct = new IABProduct(hintPackSKU, managedByStore);
				// The Google SKU is the commerce product's name; ProductForHintPack reverses this
				// mapping.
				iabProduct.SetStoreSKU (theStoreName, product.name);
				
				this.products.Add(iabProduct);
				hintPackIndex++;
			}
		}

		protected override void BillingSupported () {
		}
		
		protected override void BillingNotSupportedEvent (string error) {
			// With isInited false, price and title lookups skip storeDefinedProducts, so purchases
			// report 0 cents with an empty currency and GetStoreName returns "Unavailable".
			this.isInited = false;
			Debug.LogError (name + " Billing not supported! Error: " + error);
		}
		
		protected override void QueryInventorySuccess (List<Purchase> nonConsumablePurchases) {
			foreach (var purchase in nonConsumablePurchases) {
				Debug.Log("nonconsumable pruchases list contains " + purchase.Sku);
			}
		}
		
		protected override void QueryInventoryFailedEvent (string error) {
			Debug.LogError (name + " Failed to query inventory! Error: " + error);
		}

		protected override void PurchaseSucceededEvent (Purchase purchase) {
			Debug.Log ("Purchase: Google purchase succeded!");

			if(IsConsumableProduct(purchase.Sku)) {
				// Consumption is started before server verification, and verification below
				// proceeds whatever its outcome.
				ConsumeProduct (purchase);
			}

			string sku = purchase.Sku;
			CommerceProduct purchasedProduct = ProductForHintPack(sku);
			Debug.Log("Purchased product: " + purchasedProduct.name + ", wallet amount: " + purchasedProduct.walletAmount + ", receipt = " + purchase.DeveloperPayload);
			string currencyCode = string.Empty;
			int totalCents = 0;
			if(isInited) {
				foreach (var skuDetails in storeDefinedProducts) {
					if(skuDetails.Sku.Equals(sku)) {
						Debug.Log("Price: " + skuDetails.PriceValue + " Currency: " + skuDetails.CurrencyCode);
						// float.Parse uses the current culture; e.g. "0.99" gives 99 cents. If
						// several entries share the SKU, the last one wins.
						totalCents = Mathf.RoundToInt(float.Parse(skuDetails.PriceValue) * 100);
						currencyCode = skuDetails.CurrencyCode;
					}
				}
			}

			// Encodes progress as pack * 100 + level, e.g. pack 2, level 7 gives 207.
			int level = UserProperties.Instance.playerProgress.currentPack * 100 + UserProperties.Instance.playerProgress.currentLevelInPack;
			string signature = GetVerificationString(purchase);
			Commerce.VerifyHintInAppPurchase (purchasedProduct, signature, totalCents, currencyCode, level, (bool verificationSucess) => {
				if(verificationSucess) {
					Commerce.UpdateAvailableHints();
					string toastString = Localization.Instance.GetString("hint_purchase_toast");
					int hints = GetNrOfHintsForHintPack(sku);
					MessageToast.Show(string.Format(toastString, hints), MessageType.Info);
					Fenlera.Singleton<SpitfireProvider>.Instance.QueueExecutor.QueueRequest<ExchangeRate>(new RequestExchangeRate() { 
						purchaseCurrency = GetStoreCurrency(sku)
					}, (ExchangeRate exchangeRate, Error error) => {
						if(error == null) {
							// Example: store value 10 and rate 10 give 100 cents, which is tracked
							// as 1.00 USD.
							float usdCents = GetStoreValue(sku) / exchangeRate.rate * 100;
							Debug.Log ("Purchase: USD cents = " + usdCents);
							TrackingUtils.TrackRevenue(usdCents / 100, "USD");
						}
					});
					Debug.Log ("Purchase: Server Verification success");
				} else {
					Debug.LogError ("Purchase: Server Verification failed!");
					MessageToast.Show("Verification failed. Please contact our support.", MessageType.Error);
				}
			});
		}
		
		protected override void PurchaseFailedEvent (int errorCode, string errorMessage) {
			Debug.LogError (name + " Failed to purchase! ErrorCode: " + errorCode + ", Error: " + errorMessage);
		}
		
		protected override void ConsumePurchaseSucceededEvent (Purchase purchase) {
			Debug.Log ("at ConsumePurchaseSucceededEvent");
		}
		
		protected override void ConsumePurchaseFailedEvent (string error) {
			Debug.LogError (name + " Failed to consume! Error: " + error);
		}
		
		private void AddHints(int hints) {
			UserProperties.Instance.playerProgress.hints += hints;
			UserProperties.Instance.Save ();
		}

		public string GetStoreName(string sku) {
			if(isInited) {
				foreach (var skuDetails in storeDefinedProducts) {
					if(skuDetails.Sku.Equals(sku)) {
						// Removes a fixed parenthesized suffix from the store title before
						// display.
						return skuDetails.Title.Replace("(Ruzzle: Word Genius)", string.Empty);
					}
				}
			}

			return "Unavailable";
		}
		
		/// <summary>
		/// Two-step lookup: the SKU finds the registered Google SKU, which is then matched against
		/// commerce product names. It returns null when either step finds nothing.
		/// </summary>
		public CommerceProduct ProductForHintPack(string sku) {
			string theStoreName = OpenIAB_Android.STORE_GOOGLE;
			string productId = string.Empty;
			CommerceProduct buyHintProductForSKU = null;
			foreach(IABProduct iabProduct in products) {
				if(iabProduct.GetProductID() == sku) {
					productId = iabProduct.GetStoreSKUs()[theStoreName];
					break;
				}
			}
			foreach(CommerceProduct buyHintProduct in Commerce.BuyHintProducts) {
				if(buyHintProduct.name == productId) {
					buyHintProductForSKU = buyHintProduct;
				}
			}

			return buyHintProductForSKU;
		}

		public int GetNrOfHintsForHintPack(string sku) {
			Debug.Log ("at GetNrOfHintsForHintPack, the sku is " + sku);
			CommerceProduct buyHintProduct = ProductForHintPack(sku);
			if(buyHintProduct != null) {
				Debug.Log ("The product with sku " + sku + " has " + buyHintProduct.name + " and " + buyHintProduct.walletAmount.amount);
				// The wallet amount is truncated to a whole number of hints.
				int nrOfHints = (int)buyHintProduct.walletAmount.amount;
				return nrOfHints;
			}

			Debug.Log ("at GetNrOfHintsForHintPack, the product was null");

			return GetNrOfHintsForHintPackFallback (sku);
		}

		/// <summary>
		/// Fixed counts of 10, 30, 75 and 200 for the four inspector SKUs, and 0 for any other SKU.
		/// </summary>
		public int GetNrOfHintsForHintPackFallback(string sku) {
			int hints = 0;
			if(sku == hintPack1SKU) {
				hints = 10;
			} else if(sku == hintPack2SKU) {
				hints = 30;
			} else if(sku == hintPack3SKU) {
				hints = 75;
			} else if(sku == hintPack4SKU) {
				hints = 200;
			}

			Debug.Log ("AAAA, hints: " + hints);

			return hints;
		}
	}
}
