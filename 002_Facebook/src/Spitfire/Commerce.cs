using System;
using System.Collections.Generic;
using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// Products, wallet and purchases on the game's backend.
    /// </summary>
    public static class Commerce
    {
        private static CommerceMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.Commerce; }
        }

        public static void RequestProducts()
        {
            Methods.RequestProducts();
        }

        public static void RequestProducts(RequestReceiver<CommerceDetails> receiver)
        {
            Methods.RequestProducts(receiver);
        }

        /// <summary>
        /// Empty until the first commerce details reply.
        /// </summary>
        public static List<CommerceProduct> HintProducts
        {
            get { return Methods.HintProducts; }
        }

        public static List<CommerceProduct> BuyHintProducts
        {
            get { return Methods.BuyHintProducts; }
        }

        /// <summary>
        /// Reads the hint wallet again; the player's hint balance becomes the server's.
        /// </summary>
        public static void UpdateAvailableHints()
        {
            QueueExecutor.QueueRequest(new RequestGetBalance(), (wallet, error) =>
            {
                if (error == null)
                {
                    UserProperties.Instance.playerProgress.hints = (int)wallet.amount;
                    UserProperties.Instance.Save();
                }
            });
        }

        public static void VerifyHintInAppPurchase(CommerceProduct product, string receipt, int price, string currency, int level, Action<bool> onVerified)
        {
            Methods.VerifyHintInAppPurchase(product, receipt, price, currency, level, onVerified);
        }

        /// <summary>
        /// onVerified(true) only once the server has accepted the receipt and credited the hints.
        /// </summary>
        public static void VerifyHintInAppPurchase(CommerceProduct product, string receipt, string transactionId, int price, string currency, int level, Action<bool> onVerified)
        {
            Methods.VerifyHintInAppPurchase(product, receipt, transactionId, price, currency, level, onVerified);
        }

        public static bool HasOfferCampaignForProduct(CommerceProduct product)
        {
            return Methods.HasOfferCampaignForProduct(product);
        }

        public static bool HasTimeLimitedOffer()
        {
            return Methods.HasTimeLimitedOffer();
        }

        /// <summary>
        /// Local end time of the running offer that ends first; null without one.
        /// </summary>
        public static DateTime? GetNearestOfferEndDate()
        {
            return Methods.GetNearestOfferEndDate();
        }
    }
}
