/*
 * Turns text into a value of enum T by comparing it with each declared name, and returns the given
 * default when none matches.
 */
using System;

namespace Fenlera {	
	public class EnumHelper {

		public static T EnumFromString<T>(string value, T defaultValue, bool ignoreCase = true) {
			T res = defaultValue;

			var enumValues = Enum.GetValues(typeof (T));
			foreach (T enumValue in enumValues) {
				var name = Enum.GetName(typeof (T), enumValue);
				// Comparison is ordinal, ignoring case by default. Numeric text such as "1" never
				// matches a name.
				var correct = ignoreCase ? name.Equals(value, StringComparison.OrdinalIgnoreCase) : name == value;
				if (correct) {
					res = enumValue;
					break;
				}
			}
			return res;
		}
	}
}
