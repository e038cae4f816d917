/// <summary>
/// Pairs a currency string with an exchange value, defaulting to null and 0.
/// </summary>
public class FacebookCurrencyModel
{
	public string currency = null;
	public double usdExchangeInverse = 0;
}
