/*
 * Implements a Unity IAP store backed by Facebook payments for a fixed list of hint packages.
 * Initialize stores the IStoreCallback and fills the currency table. RetrieveProducts then runs
 * one Rx chain: it fetches product prices, copies them into HintPackages, fetches the user's
 * currency, converts each package to a local price and reports ProductDescriptions, or reports a
 * setup failure on any error. Purchase finds the package by product id and reports success or
 * failure from the Facebook payment result. The asynchronous flag that a purchase sets is read by
 * IsCurrentPurchaseAsynchronous and cleared by FinishTransaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Fenlera;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
public class FacebookStore : IStore, IStoreExtension
{
    /// <summary>
    /// Each package starts with a fixed Sku, GraphId and Url, and gains Price and LocalPrice once
    /// RetrieveProducts has run.
    /// </summary>
    [Serializable]
    public class HintPackage
    {
        public string Sku;
        public string Url;
        public string GraphId;

        /// <summary>
        /// Prices keyed by currency code as received from Facebook. UpdatePrices replaces the whole
        /// dictionary, and CalculateLocalPrices looks up the user's currency first, then USD.
        /// </summary>
        public Dictionary<string, double> Price = new Dictionary<string, double>();
        /// <summary>
        /// Price in the user's currency. It stays 0 until CalculateLocalPrices finds a usable
        /// entry.
        /// </summary>
        public double LocalPrice;

        public bool IsValid
        {
            get
            {
                // Zero means no price was resolved: a package is invalid before retrieval
                // finishes, or when neither the user's currency nor USD was in its Price
                // dictionary. A resolved price of exactly 0 also reads as invalid.
                return LocalPrice != 0;
            }   
        }

        public override string ToString()
        {
            return string.Format("[HintPackage: IsValid={0} sku={1} url={2} graphID={3}]", IsValid, Sku, Url, GraphId);
        }
    }

    /// <summary>
    /// Display symbol for a currency code, and whether it goes before the amount (IsPre) or after
    /// it.
    /// </summary>
    private struct CurrencyData
    {
        public string Symbol;
        public bool IsPre;
    }        

    /// <summary>
    /// UpdatePrices matches the product models it receives to this array by index, not by GraphId,
    /// so this order matters. Sku is compared case-insensitively with ProductDefinition.id.
    /// </summary>
    public readonly HintPackage[] HintPackages = new HintPackage[]
    {
        new HintPackage
        {
            Sku = "hint_pack_1",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_1",
            Url = UrlPrefix + "WordBrainHintPack1.html",
        },
        new HintPackage
        {
            Sku = "hint_pack_2",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_2",
            Url = UrlPrefix + "WordBrainHintPack2.html",
        },
        new HintPackage
        {
            Sku = "hint_pack_3",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_3",
            Url = UrlPrefix + "WordBrainHintPack3.html",
        },
        new HintPackage
        {
            Sku = "hint_pack_4",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_4",
            Url = UrlPrefix + "WordBrainHintPack4.html",
        },
        new HintPackage
        {
            Sku = "wb_hp_s_sale",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_1_SALE",
            Url = UrlPrefix + "WordBrainHintPack1sale.html",
        },
        new HintPackage
        {
            Sku = "wb_hp_m_sale",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_2_SALE",
            Url = UrlPrefix + "WordBrainHintPack2sale.html",
        },
        new HintPackage
        {
            Sku = "wb_hp_l_sale",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_3_SALE",
            Url = UrlPrefix + "WordBrainHintPack3sale.html",
        },
        new HintPackage
        {
            Sku = "wb_hp_xl_sale",
            GraphId = "FACEBOOK_GRAPH_ID_HINT_PACK_4_SALE",
            Url = UrlPrefix + "WordBrainHintPack4sale.html",
        },
        new HintPackage
        {
            Sku = "wb_hp_s_welcome_sale",
            GraphId = "FACEBOOK_GRAPH_ID_WELCOME_SALE",
            Url = UrlPrefix + "WordBrainWelcomeSale.html",
        },        
        new HintPackage
        {
            Sku = "pack_completed_sale",
            GraphId = "FACEBOOK_GRAPH_ID_PACK_COMPLETED_SALE",
            Url = UrlPrefix + "WordBrainMinotaurPackCompletedSale.html"
        },
    };

    /// <summary>
    /// Being a const, it can be used by the array initializer above even though it is declared
    /// later.
    /// </summary>
    private const string UrlPrefix = "https://storage.example/facebookapps/wordbrainCommon/IAP/";


    private IStoreCallback _callback;
    /// <summary>
    /// True after a purchase whose payment result was asynchronous, until FinishTransaction clears
    /// it.
    /// </summary>
    private bool _isAsynchronous = false;
    
    /// <summary>
    /// Holds the RetrieveProducts subscriptions so OnDestroy can dispose them; each
    /// RetrieveProducts call adds one more.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();
    private readonly Dictionary<string, CurrencyData> _currencyDataTable = new Dictionary<string, CurrencyData>();       
    
    
    /// <summary>
    /// Must run before RetrieveProducts, because the handlers use _callback and
    /// GetProductDescriptions reads _currencyDataTable.
    /// </summary>
    public void Initialize(IStoreCallback callback)
    {
        _callback = callback;
        SetupCurrencyData();
    }

    public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
    {
        // GraphIds are sent in HintPackages order, which UpdatePrices relies on when it writes
        // results back by index.
        var hintPackageIds = HintPackages.Select(hintPackage => hintPackage.GraphId).ToList();
        
        // SelectMany requests the currency only after prices have arrived, so CalculateLocalPrices
        // works on the new Price dictionaries. An error at any step skips the remaining steps and
        // reaches HandleError.
        Fenlera.FacebookHelper.GetProducts(hintPackageIds)
            .Do(UpdatePrices)
            .SelectMany(_ => GetUserCurrency())
            .Do(CalculateLocalPrices)
            .Select(currencyModel => GetProductDescriptions(currencyModel, products))
            .Do(HandleSuccess)
            .DoOnError(HandleError)
            .Subscribe()
            .AddTo(_disposables);
        
        Debug.Log("FacebookStore: RetrieveProducts " + products.Count);
    }

    private void HandleSuccess(List<ProductDescription> productDescriptions)
    {
        Debug.Log("[FacebookStore] HandleSuccess");
        _callback.OnProductsRetrieved(productDescriptions);
    }
    /// <summary>
    /// Every failure while retrieving products is reported as a setup failure with reason
    /// PurchasingUnavailable, whatever the exception was.
    /// </summary>
    private void HandleError(Exception exception)
    {
        Debug.LogError("[FacebookStore] " + exception);
        _callback.OnSetupFailed(InitializationFailureReason.PurchasingUnavailable);
    }

    public void Purchase(ProductDefinition product, string developerPayload)
    {
        var hintPackage = GetHintPackage(product);
        
        Debug.Log("PURCHASING: " + hintPackage);

        // Pays for the package's Url, which UpdatePrices may have replaced with one taken from the
        // product model.
        Fenlera.FacebookHelper.PurchaseItem(hintPackage.Url, model =>
        {
            // Completed and asynchronous payments are both reported as success, with the signed
            // request passed as the receipt and the payment id as the transaction id.
            if (model.success || model.isAsynchronous)
            {
                _isAsynchronous = model.isAsynchronous;
                _callback.OnPurchaseSucceeded(product.storeSpecificId, model.signedRequest, model.paymentId);
            }
            else
            {
                Debug.LogError("FACEBOOK Payment error " + model.error);
                
                // Failures carry product.id and reason Unknown; the Facebook error text appears
                // only in the message.
                _callback.OnPurchaseFailed(new PurchaseFailureDescription(product.id,
                    PurchaseFailureReason.Unknown,
                    "Purchase error: " + model.error));
            }
        }, 1);
    }

    /// <summary>
    /// Only clears the asynchronous flag; nothing is sent back to Facebook here.
    /// </summary>
    public void FinishTransaction(ProductDefinition product, string transactionId)
    {
        _isAsynchronous = false;
    }

    private HintPackage GetHintPackage(ProductDefinition productDefinition)
    {
        // Returns null when no Sku matches. The comparison ignores case, so "HINT_PACK_1" finds
        // "hint_pack_1".
        return HintPackages.FirstOrDefault(hp => string.Equals(hp.Sku, productDefinition.id, StringComparison.OrdinalIgnoreCase));
    }

    public bool IsCurrentPurchaseAsynchronous()
    {
        return _isAsynchronous;
    }

    public void OnDestroy()
    {        
        _disposables.Dispose();
    }

    private IObservable<FacebookCurrencyModel> GetUserCurrency()
    {
        Debug.Log("[FacebookStore] GetUserCurrency");
        // Turns the callback-based GetCurrency into an observable. A non-null model is emitted and
        // the observable completes, while a null model becomes an error that ends the
        // RetrieveProducts chain in HandleError.
        var currencySubject = new Subject<FacebookCurrencyModel>();
        
        Fenlera.FacebookHelper.GetCurrency(model =>
        {
            if (model != null)
            {
                currencySubject.OnNext(model);
                currencySubject.OnCompleted();
            }
            else
            {
                currencySubject.OnError(new Exception("[FacebookStore] No currency received!"));
            }
        });
        
        return currencySubject.AsObservable();
    }        

    private void UpdatePrices(FacebookProductModel[] productModels)
    {
        Debug.Log("[FacebookStore] UpdatePrices");
        
        // Set prices as serialized to Dictionary
        // Store urls as well if the model contains them
        for (var index = 0; index < productModels.Length; index++)
        {
            // Model i is taken to be the package at index i. The Price dictionary is replaced, not
            // merged, and packages beyond the number of models keep their earlier prices.
            HintPackages[index].Price = productModels[index].price;
            // An empty or missing url keeps the Url from the initializer or from an earlier call.
            if (!StringExtensions.IsNullOrEmpty(productModels[index].url))
            {
                HintPackages[index].Url = productModels[index].url;
            }
        }
    }

    private void CalculateLocalPrices(FacebookCurrencyModel currencyModel)
    {
        Debug.Log("[FacebookStore] CalculateLocalPrices");
        for (int i = 0; i < HintPackages.Length; i++)
        {
            double currencyPrice;
            // A price listed directly in the user's currency wins; otherwise the USD price is
            // converted. For example, with no EUR entry, USD 1.99 and usdExchangeInverse 0.9 give
            // a LocalPrice of 1.791.
            if (HintPackages[i].Price.TryGetValue(currencyModel.currency, out currencyPrice))
            {
                HintPackages[i].LocalPrice = currencyPrice;
            } else if (HintPackages[i].Price.TryGetValue("USD", out currencyPrice))
            {
                HintPackages[i].LocalPrice = currencyPrice * currencyModel.usdExchangeInverse;
            }
            else
            {
                // LocalPrice is left unchanged here, so it stays 0 (invalid) on the first
                // retrieval or keeps a value from an earlier one.
                Debug.LogError("NOT A VALID PRICE");
            }
        }
    }

    private string GetPriceString(double price, CurrencyData currencyData)
    {
        // Formats two decimals and places the symbol by IsPre: 0.99 in USD gives "$0.99", and 10
        // in SEK gives "10.00kr". The decimal separator follows the current culture, since no
        // culture is passed.
        return string.Format(currencyData.IsPre ? "{0}{1:0.00}" : "{1:0.00}{0}", currencyData.Symbol, price);
    }
    
    private List<ProductDescription> GetProductDescriptions(FacebookCurrencyModel currencyModel,
        ReadOnlyCollection<ProductDefinition> products)
    {
        Debug.Log("[FacebookStore] GetProductDescriptions");
        var productDescriptions = new List<ProductDescription>();

        // Titles are numbered by position among the recognised products in the requested list, not
        // by Sku, so the numbering shifts if that list's order or contents change.
        var hintCounter = 1;
        foreach (var product in products)
        {
            var hintPackage = GetHintPackage(product);
            
            // IF we know about the product.
            if (hintPackage != null)
            {                    
                // The table lookup throws KeyNotFoundException for a currency code that is not in
                // _currencyDataTable. Both the display string and the decimal price come from
                // LocalPrice.
                var productMetadata = new ProductMetadata(
                    GetPriceString(hintPackage.LocalPrice, _currencyDataTable[currencyModel.currency]),
                    "Hint Pack " + hintCounter,
                    "Hint Pack " + hintCounter,
                    currencyModel.currency,
                    (decimal)hintPackage.LocalPrice);
                    
                productDescriptions.Add(new ProductDescription(product.id, productMetadata));
                hintCounter++;
            }            
        }
        
        // Unrecognised products were skipped above, so this list can be shorter than the products
        // requested.
        return productDescriptions;
    }

    /// <summary>
    /// Maps currency codes to a display symbol and its placement. Several codes share a symbol
    /// ("kr", "$", "¥"), so the symbol alone does not identify the currency. Because entries are
    /// assigned through the indexer, calling this again overwrites them instead of throwing.
    /// </summary>
    private void SetupCurrencyData()
    {
        _currencyDataTable["USD"] = new CurrencyData {Symbol = "$", IsPre = true};
        _currencyDataTable["SGD"] = new CurrencyData {Symbol = "S$", IsPre = true};
        _currencyDataTable["RON"] = new CurrencyData {Symbol = "LEU", IsPre = false};
        _currencyDataTable["EUR"] = new CurrencyData {Symbol = "€", IsPre = true};
        _currencyDataTable["TRY"] = new CurrencyData {Symbol = "₺", IsPre = true};
        _currencyDataTable["SEK"] = new CurrencyData {Symbol = "kr", IsPre = false};
        _currencyDataTable["ZAR"] = new CurrencyData {Symbol = "R", IsPre = true};
        _currencyDataTable["BHD"] = new CurrencyData {Symbol = "BD", IsPre = true};
        _currencyDataTable["HKD"] = new CurrencyData {Symbol = "HK$", IsPre = true};
        _currencyDataTable["CHF"] = new CurrencyData {Symbol = "Fr.", IsPre = false};
        _currencyDataTable["NIO"] = new CurrencyData {Symbol = "C$", IsPre = true};
        _currencyDataTable["JPY"] = new CurrencyData {Symbol = "¥", IsPre = true};
        _currencyDataTable["ISK"] = new CurrencyData {Symbol = "kr", IsPre = false};
        _currencyDataTable["TWD"] = new CurrencyData {Symbol = "NT$", IsPre = true};
        _currencyDataTable["NZD"] = new CurrencyData {Symbol = "NZ$", IsPre = true};
        _currencyDataTable["CZK"] = new CurrencyData {Symbol = "Kč", IsPre = true};
        _currencyDataTable["AUD"] = new CurrencyData {Symbol = "A$", IsPre = true};
        _currencyDataTable["THB"] = new CurrencyData {Symbol = "฿", IsPre = true};
        _currencyDataTable["BOB"] = new CurrencyData {Symbol = "Bs", IsPre = true};
        _currencyDataTable["BRL"] = new CurrencyData {Symbol = "B$", IsPre = true};
        _currencyDataTable["MXN"] = new CurrencyData {Symbol = "Mex$", IsPre = true};
        _currencyDataTable["ILS"] = new CurrencyData {Symbol = "₪", IsPre = true};
        _currencyDataTable["JOD"] = new CurrencyData {Symbol = "JD", IsPre = false};
        _currencyDataTable["HNL"] = new CurrencyData {Symbol = "L", IsPre = true};
        _currencyDataTable["MOP"] = new CurrencyData {Symbol = "MOP$", IsPre = true};
        _currencyDataTable["COP"] = new CurrencyData {Symbol = "$", IsPre = true};
        _currencyDataTable["UYU"] = new CurrencyData {Symbol = "$U", IsPre = true};
        _currencyDataTable["CRC"] = new CurrencyData {Symbol = "₡", IsPre = true};
        _currencyDataTable["DKK"] = new CurrencyData {Symbol = "kr", IsPre = false};
        _currencyDataTable["QAR"] = new CurrencyData {Symbol = "QR", IsPre = false};
        _currencyDataTable["PYG"] = new CurrencyData {Symbol = "₲", IsPre = true};
        _currencyDataTable["EGP"] = new CurrencyData {Symbol = "E£", IsPre = true};
        _currencyDataTable["CAD"] = new CurrencyData {Symbol = "C$", IsPre = true};
        _currencyDataTable["LVL"] = new CurrencyData {Symbol = "Ls", IsPre = true};
        _currencyDataTable["INR"] = new CurrencyData {Symbol = "₹", IsPre = true};
        _currencyDataTable["LTL"] = new CurrencyData {Symbol = "Lt", IsPre = false};
        _currencyDataTable["KRW"] = new CurrencyData {Symbol = "₩", IsPre = true};
        _currencyDataTable["GTQ"] = new CurrencyData {Symbol = "Q", IsPre = true};
        _currencyDataTable["AED"] = new CurrencyData {Symbol = "AED", IsPre = false};
        _currencyDataTable["VEF"] = new CurrencyData {Symbol = "Bs.F.", IsPre = true};
        _currencyDataTable["SAR"] = new CurrencyData {Symbol = "SR", IsPre = false};
        _currencyDataTable["NOK"] = new CurrencyData {Symbol = "kr", IsPre = false};
        _currencyDataTable["UAH"] = new CurrencyData {Symbol = "₴", IsPre = true};
        _currencyDataTable["DOP"] = new CurrencyData {Symbol = "RD$", IsPre = true};
        _currencyDataTable["CNY"] = new CurrencyData {Symbol = "¥", IsPre = true};
        _currencyDataTable["BGN"] = new CurrencyData {Symbol = "lev", IsPre = false};
        _currencyDataTable["ARS"] = new CurrencyData {Symbol = "$", IsPre = true};
        _currencyDataTable["PLN"] = new CurrencyData {Symbol = "zł", IsPre = false};
        _currencyDataTable["GBP"] = new CurrencyData {Symbol = "£", IsPre = true};
        _currencyDataTable["PEN"] = new CurrencyData {Symbol = "S/.", IsPre = false};
        _currencyDataTable["PHP"] = new CurrencyData {Symbol = "PhP", IsPre = false};
        _currencyDataTable["VND"] = new CurrencyData {Symbol = "₫", IsPre = false};
        _currencyDataTable["RUB"] = new CurrencyData {Symbol = "pyб", IsPre = false};
        _currencyDataTable["RSD"] = new CurrencyData {Symbol = "RSD", IsPre = false};
        _currencyDataTable["HUF"] = new CurrencyData {Symbol = "Ft", IsPre = false};
        _currencyDataTable["MYR"] = new CurrencyData {Symbol = "RM", IsPre = true};
        _currencyDataTable["CLP"] = new CurrencyData {Symbol = "$", IsPre = true};
        _currencyDataTable["HRK"] = new CurrencyData {Symbol = "kn", IsPre = false};
        _currencyDataTable["IDR"] = new CurrencyData {Symbol = "Rp", IsPre = true};
    }
}
