/// <summary>
/// One row of the store: the product to buy, its price and label, and an optional badge.
/// </summary>
public class ProductModel
{
    public string productId;
    public string sku;
    public string priceText;
    public string labelText;
    public ProductBadgeModel badgeModel;
}
