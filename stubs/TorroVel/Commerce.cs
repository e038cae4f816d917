// Stand-in for the maker's client library TorroVel: products, hint wallet, offers and purchase checks.
using System;
using System.Collections.Generic;

namespace TorroVel
{
    public class CommerceWallet : Response
    {
        public string currency { get; set; }
        public double amount { get; set; }
    }

    public class CommerceProduct
    {
        /// <summary>The store SKU.</summary>
        public string name { get; set; }
        /// <summary>The SKU of the product's offer variant, if any.</summary>
        public string foreignId { get; set; }
        public CommerceWallet walletAmount { get; set; }
    }

    /// <summary>A time-limited offer on a product (by name), ending at endTime (ms since epoch).</summary>
    public class CommerceOffer
    {
        public string product { get; set; }
        public long endTime { get; set; }
    }

    public class CommerceDetails : Response
    {
        public List<CommerceProduct> products { get; set; }
        public List<CommerceOffer> offers { get; set; }
    }

    [API("commerce/details", description = "Products and offers.")]
    public class RequestCommerceDetails : Request<CommerceDetails>
    {
    }

    [API("commerce/balance", description = "The user's hint wallet.")]
    public class RequestGetBalance : Request<CommerceWallet>
    {
    }

    public class ExchangeRate : Response
    {
        /// <summary>Units of the purchase currency per euro.</summary>
        public float rate { get; set; }
    }

    [API("commerce/exchangeRate", description = "Rate of a currency against the euro.")]
    public class RequestExchangeRate : Request<ExchangeRate>
    {
        public string purchaseCurrency { get; set; }
    }

    public class CommercePurchase
    {
        public string product { get; set; }
        public int price { get; set; }
        public string currency { get; set; }
        public int hints { get; set; }
        public long time { get; set; }
    }

    public class PurchaseHistory : Response
    {
        public List<CommercePurchase> purchases { get; set; }
    }

    [API("commerce/purchaseHistory", description = "The user's verified purchases.")]
    public class RequestPurchaseHistory : Request<PurchaseHistory>
    {
    }

    public class VerifyPurchaseResponse : Response
    {
        public bool verified { get; set; }
        public CommerceWallet hintWallet { get; set; }
    }

    [API("commerce/verifyPurchase", description = "Checks a store receipt and credits the product's hints.", persisted = true)]
    public class RequestVerifyPurchase : Request<VerifyPurchaseResponse>
    {
        public string product { get; set; }
        public string receipt { get; set; }
        public string transactionId { get; set; }
        public int price { get; set; }
        public string currency { get; set; }
        public int level { get; set; }
    }

    public class CommerceMethods
    {
        private readonly QueueExecutor executor;
        private List<CommerceOffer> offers = new List<CommerceOffer>();

        public CommerceMethods(QueueExecutor executor)
        {
            this.executor = executor;
            HintProducts = new List<CommerceProduct>();
        }

        /// <summary>Empty until the first commerce details reply.</summary>
        public List<CommerceProduct> HintProducts { get; private set; }

        public List<CommerceProduct> BuyHintProducts
        {
            get { return HintProducts; }
        }

        /// <summary>The last hint wallet the server sent (balance or verified purchase).</summary>
        public CommerceWallet HintWallet { get; private set; }

        public PurchaseHistory PurchaseHistory { get; private set; }

        public void InitOnLogin()
        {
            RequestProducts();
            UpdateAvailableHints();
        }

        public void RequestProducts(RequestReceiver<CommerceDetails> receiver = null)
        {
            executor.QueueRequest(new RequestCommerceDetails(), (details, error) =>
            {
                if (error == null)
                {
                    HintProducts = details.products ?? new List<CommerceProduct>();
                    offers = details.offers ?? new List<CommerceOffer>();
                }
                if (receiver != null)
                    receiver(details, error);
            });
        }

        public void UpdateAvailableHints()
        {
            executor.QueueRequest(new RequestGetBalance(), (wallet, error) =>
            {
                if (error == null)
                    HintWallet = wallet;
            });
        }

        public void RequestPurchaseHistory()
        {
            executor.QueueRequest(new RequestPurchaseHistory(), (history, error) =>
            {
                if (error == null)
                    PurchaseHistory = history;
            });
        }

        public void VerifyHintInAppPurchase(CommerceProduct product, string receipt, int price, string currency, int level, Action<bool> onVerified)
        {
            VerifyHintInAppPurchase(product, receipt, null, price, currency, level, onVerified);
        }

        /// <summary>onVerified(true) only when the server accepted the receipt and credited the hints.</summary>
        public void VerifyHintInAppPurchase(CommerceProduct product, string receipt, string transactionId, int price, string currency, int level, Action<bool> onVerified)
        {
            RequestVerifyPurchase request = new RequestVerifyPurchase
            {
                product = product == null ? null : product.name,
                receipt = receipt,
                transactionId = transactionId,
                price = price,
                currency = currency,
                level = level
            };
            executor.QueueRequest(request, (reply, error) =>
            {
                bool verified = error == null && reply.verified;
                if (verified)
                    HintWallet = reply.hintWallet;
                if (onVerified != null)
                    onVerified(verified);
            });
        }

        public bool HasOfferCampaignForProduct(CommerceProduct product)
        {
            return product != null && offers.Exists(o => o.product == product.name && IsRunning(o));
        }

        public bool HasTimeLimitedOffer()
        {
            return offers.Exists(IsRunning);
        }

        /// <summary>Local end time of the running offer that ends first; null without one.</summary>
        public DateTime? GetNearestOfferEndDate()
        {
            List<CommerceOffer> running = offers.FindAll(IsRunning);
            if (running.Count == 0)
                return null;
            long end = running[0].endTime;
            foreach (CommerceOffer offer in running)
                end = Math.Min(end, offer.endTime);
            return DateTimeOffset.FromUnixTimeMilliseconds(end).LocalDateTime;
        }

        private static bool IsRunning(CommerceOffer offer)
        {
            return offer.endTime > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
