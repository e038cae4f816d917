using System.Collections.Generic;
using Fenlera;


/**
 * @description			This is the model of product to be used in Facebook Payment
 * @created				May 4, 2016
 */
public class FacebookProductModel
{
	public string url = null;

	public Dictionary<string, double> price = new Dictionary<string, double>();		// currency + price		i.e. "USD": 0.99

	public bool IsValid
	{
		get
		{
			// Valid only with a non-empty url and at least one currency price.
			return !this.url.IsNullOrEmpty() && price.Count > 0;
		}
	}
}
