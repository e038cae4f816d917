/*
 * Maps a fixed set of locale codes, written as language_country, to ISO 4217 currency codes. The
 * table is filled once by the static constructor.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Fenlera {	
	public static class CurrencyHelper
	{
		private static readonly Dictionary<string, string> currencyCodesByLocale;

		static CurrencyHelper() {
			currencyCodesByLocale = new Dictionary<string, string>();

			
			// Keys are matched exactly and with case, so "en-US" or plain "en" are not found.
			currencyCodesByLocale.Add("en_US", "USD");
			currencyCodesByLocale.Add("en_GB", "GBP");
			currencyCodesByLocale.Add("de_DE", "EUR");
			currencyCodesByLocale.Add("de_AT", "EUR");
			currencyCodesByLocale.Add("de_LI", "CHF");
			currencyCodesByLocale.Add("de_LU", "EUR");
			currencyCodesByLocale.Add("de_CH", "CHF");
			currencyCodesByLocale.Add("fr_FR", "EUR");
			currencyCodesByLocale.Add("es_ES", "EUR");
			currencyCodesByLocale.Add("it_IT", "EUR");
			currencyCodesByLocale.Add("it_CH", "CHF");
			currencyCodesByLocale.Add("en_CA", "CAD");
			currencyCodesByLocale.Add("fr_CA", "CAD");
			currencyCodesByLocale.Add("pt_BR", "BRL");
			currencyCodesByLocale.Add("en_AU", "AUD");
		}

		/// <summary>
		/// An unknown locale does not throw: it logs an exception and returns "N/A". A null locale
		/// throws from TryGetValue.
		/// </summary>
		public static string GetCurrencyCode(string locale) {
			string currencyCode;
			currencyCodesByLocale.TryGetValue(locale, out currencyCode);
			if(string.IsNullOrEmpty(currencyCode)) {
				Debug.LogException(new Exception("Failed to find currency code for locale - " + locale));
				currencyCode = "N/A";
			}
			return currencyCode;
		}
	}
}
