namespace Fenlera {
	public static class StringExtensions {
		/// <summary>
		/// Works on a null reference, since extension methods compile to static calls.
		/// </summary>
		public static bool IsNullOrEmpty(this string str) {
			return string.IsNullOrEmpty(str);
		}

		/// <summary>
		/// One "@" with a name before it and a dotted domain after it, no spaces.
		/// </summary>
		public static bool IsValidEmail(this string str) {
			return str != null && System.Text.RegularExpressions.Regex.IsMatch(str, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}
	}
}
