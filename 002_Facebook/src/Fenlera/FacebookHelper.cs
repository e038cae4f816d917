using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UniRx;

namespace Fenlera
{
    /// <summary>
    /// The game's calls to Facebook: products and the player's currency from the Graph API, canvas
    /// payments, the sign-in state and photo posts.
    /// </summary>
    public static class FacebookHelper
    {
        public static bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        /// <summary>
        /// The products in the order of the ids asked for; a Graph error ends the sequence with an
        /// error.
        /// </summary>
        public static IObservable<FacebookProductModel[]> GetProducts(List<string> graphIds)
        {
            var productsSubject = new Subject<FacebookProductModel[]>();

            FB.API("?ids=" + string.Join(",", graphIds.ToArray()), HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    productsSubject.OnError(new Exception("[FacebookHelper] " + result.Error));
                    return;
                }

                JObject products = JObject.Parse(result.RawResult);
                productsSubject.OnNext(graphIds.Select(id => ToProductModel(products[id])).ToArray());
                productsSubject.OnCompleted();
            });

            return productsSubject;
        }

        /// <summary>
        /// Calls back with null when the Graph API gives no currency.
        /// </summary>
        public static void GetCurrency(Action<FacebookCurrencyModel> callback)
        {
            FB.API("me?fields=currency", HttpMethod.GET, result =>
            {
                JToken currency = string.IsNullOrEmpty(result.Error) ? JObject.Parse(result.RawResult)["currency"] : null;
                if (currency == null)
                {
                    callback(null);
                    return;
                }

                callback(new FacebookCurrencyModel
                {
                    currency = (string)currency["user_currency"],
                    usdExchangeInverse = (double)currency["usd_exchange_inverse"]
                });
            });
        }

        /// <summary>
        /// Pays for the product page at url. A "completed" payment is a success; an "initiated" one
        /// is asynchronous and is confirmed to the server later; anything else is an error.
        /// </summary>
        public static void PurchaseItem(string url, Action<FacebookPurchaseModel> callback, int quantity)
        {
            FB.Canvas.Pay(url, "purchaseitem", quantity, callback: result =>
            {
                JObject payment = JObject.Parse(result.RawResult);
                var model = new FacebookPurchaseModel
                {
                    paymentId = (string)payment["payment_id"],
                    signedRequest = (string)payment["signed_request"],
                    status = (string)payment["status"],
                    error = result.Error ?? (string)payment["error_message"]
                };
                model.success = model.error == null && model.status == "completed";
                model.isAsynchronous = model.error == null && model.status == "initiated";
                callback(model);
            });
        }

        /// <summary>
        /// Uploads the image file to the player's photos; calls back false if the file is missing or
        /// the Graph API answers with an error.
        /// </summary>
        public static void PostImageToFeed(string imagePath, Action<bool> callback)
        {
            if (!File.Exists(imagePath))
            {
                callback(false);
                return;
            }

            var formData = new Dictionary<string, string>();
            formData["source"] = Convert.ToBase64String(File.ReadAllBytes(imagePath));
            FB.API("me/photos", HttpMethod.POST, result => callback(string.IsNullOrEmpty(result.Error)), formData);
        }

        private static FacebookProductModel ToProductModel(JToken product)
        {
            var model = new FacebookProductModel { url = (string)product["url"] };
            foreach (JToken price in product["data"]["price"])
            {
                model.price[(string)price["currency"]] = (double)price["amount"];
            }
            return model;
        }
    }
}
