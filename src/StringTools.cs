using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Per-language values kept as one string, like "en_20_it_5": the string twins of
/// LAJsonHelper.ParseJsonStringIntoLangDictionary.
/// </summary>
public static class StringTools {

	/// <summary>
	/// A token that names a language switches the current language, any other token is read as that
	/// language's integer value. "en_20_it_5" gives {en:20, it:5}; numbers before any language go to
	/// none, and the first value of a language wins. Only bool (non-zero is true) and int are
	/// filled; for any other T the result is empty.
	/// </summary>
	public static Dictionary<MageAppUILang, T> ParseStringIntoLangDictionary<T>(string input, char separator) {
		Dictionary<MageAppUILang, T> output = new Dictionary<MageAppUILang, T>();
		if (string.IsNullOrEmpty(input)) {
			return output;
		}

		string[] values = input.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		MageAppUILang currentLang = MageAppUILang.none;
		foreach (string token in values) {
			if (Enum.IsDefined(typeof(MageAppUILang), token)) {
				currentLang = (MageAppUILang)Enum.Parse(typeof(MageAppUILang), token);
				continue;
			}
			int value;
			if (!int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || output.ContainsKey(currentLang)) {
				continue;
			}
			if (typeof(T) == typeof(bool)) {
				output.Add(currentLang, (T)(object)(value != 0));
			} else if (typeof(T) == typeof(int)) {
				output.Add(currentLang, (T)(object)value);
			}
		}
		return output;
	}

	/// <summary>
	/// The reverse of ParseStringIntoLangDictionary: {en:20, it:5} with "_" gives "en_20_it_5"
	/// (bools as 1 and 0). An empty or null dictionary gives an empty string.
	/// </summary>
	public static string MergeLangDictionaryIntoString<T>(Dictionary<MageAppUILang, T> dict, string separator) {
		if (dict == null || dict.Count == 0) {
			return string.Empty;
		}

		StringBuilder result = new StringBuilder();
		foreach (KeyValuePair<MageAppUILang, T> pair in dict) {
			if (result.Length > 0) {
				result.Append(separator);
			}
			string value = pair.Value is bool ? ((bool)(object)pair.Value ? "1" : "0") : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
			result.Append(pair.Key.ConvertToString()).Append(separator).Append(value);
		}
		return result.ToString();
	}
}
