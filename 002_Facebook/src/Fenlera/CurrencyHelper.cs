using System.Collections.Generic;
using System;
using UnityEngine;

namespace Fenlera {	
	public static class CurrencyHelper
	{
		/// <summary>
		/// Keys are underscore-separated locales matched exactly and case-sensitively, and values
		/// are currency codes.
		/// </summary>
		private static readonly Dictionary<string, string> symbolsByCode;

		static CurrencyHelper() {
			symbolsByCode = new Dictionary<string, string>();

			
			symbolsByCode.Add("en_US", "USD");
			symbolsByCode.Add("en_GB", "GBP");
			symbolsByCode.Add("de_DE", "EUR");
			symbolsByCode.Add("de_AT", "EUR");
			symbolsByCode.Add("de_LI", "CHF");
			symbolsByCode.Add("de_LU", "EUR");
			symbolsByCode.Add("de_CH", "CHF");
			symbolsByCode.Add("fr_FR", "EUR");
			symbolsByCode.Add("es_ES", "EUR");
			symbolsByCode.Add("it_IT", "EUR");
			symbolsByCode.Add("it_CH", "CHF");
			symbolsByCode.Add("en_CA", "CAD");
			symbolsByCode.Add("fr_CA", "CAD");
			symbolsByCode.Add("pt_BR", "BRL");
			symbolsByCode.Add("en_AU", "AUD");
		}

		public static string GetCurrencyCode(string locale) {
			string currencyCode;
			// An unknown locale logs an exception and returns "N/A" instead of throwing. A null
			// locale throws from the dictionary lookup.
			symbolsByCode.TryGetValue(locale, out currencyCode);
			if(string.IsNullOrEmpty(currencyCode)) {
				Debug.LogException(new Exception("Failed to find currency code for locale - " + locale));
				currencyCode = "N/A";
			}
			return currencyCode;
		}
	}
}
