using System.Text.RegularExpressions;

namespace WelriBex
{
	/// <summary>
	/// The texts of the error codes that prompts show.
	/// </summary>
	public static class Errors
	{
		/// <summary>
		/// The code's number and its name in words, without the "Error" prefix: ErrorLogin gives
		/// "Error 201: Login", ErrorGetUserLocationInfo "Error 245: Get user location info". A value
		/// with no name shows its number alone.
		/// </summary>
		public static string GetError(ErrorCodes code)
		{
			string name = code.ToString();
			if (Regex.IsMatch(name, "^-?[0-9]+$"))
			{
				return "Error " + name;
			}
			string words = Regex.Replace(name.Substring("Error".Length), "(?<=[a-z])(?=[A-Z])", " ");
			if (words.Length > 1)
			{
				words = words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
			}
			return "Error " + (int)code + ": " + (words.Length == 0 ? "General" : words);
		}
	}
}
