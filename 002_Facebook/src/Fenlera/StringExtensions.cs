namespace Fenlera {
	public static class StringExtensions {
		/// <summary>
		/// Works on a null reference, since extension methods compile to static calls.
		/// </summary>
		public static bool IsNullOrEmpty(this string str) {
			return string.IsNullOrEmpty(str);
		}
	}
}
