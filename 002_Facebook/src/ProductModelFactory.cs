using System;
using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Spitfire;
using TorroVel;
using UniRx;
using UnityEngine.Purchasing;

/// <summary>
/// Builds the store's rows from the products the store has priced and their configs. An offer (a
/// product's offer variant, or a product whose config has an offer) is shown only while it runs,
/// and then takes the place of the product it replaces.
/// </summary>
public static class ProductModelFactory
{
    private static IAPManager s_iapManager;

    /// <summary>
    /// Raised once, when the store has its products; listeners added later are not called.
    /// </summary>
    public static event Action OnInitialized;

    public static bool IsInitialized()
    {
        return s_iapManager != null;
    }

    public static void Initialize(IAPManager iapManager)
    {
        s_iapManager = iapManager;
        MessageBroker.Default.Receive<PurchaseResult>().Subscribe(ConsumeSpecialOffer).AddTo(iapManager);

        Action onInitialized = OnInitialized;
        OnInitialized = null;
        if (onInitialized != null)
        {
            onInitialized();
        }
    }

    public static List<ProductModel> GetProductModels()
    {
        var localization = Singleton<Localization>.Instance;
        var productModels = new List<ProductModel>();
        var replacedSkus = new List<string>();
        foreach (Product product in GetProducts())
        {
            string sku = product.definition.id;
            CommerceProduct commerceProduct = s_iapManager.GetCommerceProduct(sku);
            ProductConfig productConfig = GetConfig(sku);
            OfferConfig offerConfig = GetOfferConfig(sku);
            if (IsOffer(product) && !IsRunningOffer(product))
            {
                continue;
            }
            if (offerConfig != null && offerConfig.IsReplacementProduct)
            {
                replacedSkus.Add(offerConfig.ReplacementSku);
            }
            else if (sku == commerceProduct.foreignId)
            {
                replacedSkus.Add(commerceProduct.name);
            }

            string hintAmount = string.Empty + (long)commerceProduct.walletAmount.amount;
            var productModel = new ProductModel
            {
                productId = sku,
                sku = product.definition.storeSpecificId,
                priceText = product.metadata.localizedPriceString,
                labelText = hintAmount + " " + localization.GetString("main_stats_hints")
            };
            if (productConfig != null && !productConfig.Label.IsNullOrEmpty())
            {
                productModel.labelText = productConfig.Label
                    .Replace("{hint_amount}", hintAmount)
                    .Replace("{hint_text}", localization.GetString("main_stats_hints"));
            }
            if (productConfig != null && productConfig.HasBadge())
            {
                BadgeConfig badgeConfig = productConfig.BadgeConfig;
                productModel.badgeModel = new ProductBadgeModel
                {
                    image = badgeConfig.Image,
                    imageUrl = badgeConfig.ImageUrl,
                    labelText = !badgeConfig.Label.IsNullOrEmpty() ? badgeConfig.Label : localization.GetUpperCaseString(badgeConfig.LabelKey)
                };
                productModel.badgeModel.SetBackgroundColor(badgeConfig.BackgroundColor);
            }
            productModels.Add(productModel);
        }

        return productModels.Where(productModel => !replacedSkus.Contains(productModel.sku)).ToList();
    }

    public static bool HasAvailableOffer()
    {
        return GetProducts().Any(product => IsOffer(product) && IsRunningOffer(product));
    }

    public static bool HasAvailableSpecialOffer()
    {
        return GetNextAvailableSpecialOffer() != null;
    }

    /// <summary>
    /// The running special offer that ends first; null when none runs. Its countdown starts the
    /// first time it is looked at.
    /// </summary>
    public static OfferConfig GetNextAvailableSpecialOffer()
    {
        return GetProducts()
            .Select(product => GetOfferConfig(product.definition.id))
            .Where(offerConfig => offerConfig != null && offerConfig.IsSpecialOffer && StartSpecialOffer(offerConfig.SpecialOfferConfig))
            .OrderBy(offerConfig => offerConfig.SpecialOfferConfig.GetRemainingTime().Value)
            .FirstOrDefault();
    }

    /// <summary>
    /// The priced products, cheapest first; none before the store is initialized.
    /// </summary>
    private static IEnumerable<Product> GetProducts()
    {
        if (!IsInitialized())
        {
            return new Product[0];
        }
        return s_iapManager.GetProducts().OrderBy(product => product.metadata.localizedPrice);
    }

    private static ProductConfig GetConfig(string sku)
    {
        return Singleton<ProductConfigManager>.Instance.GetConfig(sku);
    }

    private static OfferConfig GetOfferConfig(string sku)
    {
        ProductConfig productConfig = GetConfig(sku);
        return productConfig != null && productConfig.HasOffer() ? productConfig.OfferConfig : null;
    }

    private static bool IsOffer(Product product)
    {
        string sku = product.definition.id;
        return GetOfferConfig(sku) != null || sku == s_iapManager.GetCommerceProduct(sku).foreignId;
    }

    /// <summary>
    /// A special offer runs on its own countdown; any other offer while the backend has an offer
    /// campaign for its product.
    /// </summary>
    private static bool IsRunningOffer(Product product)
    {
        OfferConfig offerConfig = GetOfferConfig(product.definition.id);
        if (offerConfig != null && offerConfig.IsSpecialOffer)
        {
            return StartSpecialOffer(offerConfig.SpecialOfferConfig);
        }
        return Commerce.HasOfferCampaignForProduct(s_iapManager.GetCommerceProduct(product.definition.id));
    }

    private static bool StartSpecialOffer(SpecialOfferConfig specialOfferConfig)
    {
        specialOfferConfig.InitOffer();
        return specialOfferConfig.IsEnabledAndHasRemainingTime();
    }

    /// <summary>
    /// A bought special offer is over for good.
    /// </summary>
    private static void ConsumeSpecialOffer(PurchaseResult purchaseResult)
    {
        OfferConfig offerConfig = purchaseResult.Success ? GetOfferConfig(purchaseResult.Sku) : null;
        if (offerConfig != null && offerConfig.IsSpecialOffer)
        {
            offerConfig.SpecialOfferConfig.ConsumeOffer();
        }
    }
}
