using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Extension methods shared by the app: dictionaries that never throw on a missing key, enum and
/// log strings, and a deep child search.
/// </summary>
public static class Extensions {

	/// <summary>
	/// The value for key, or defValue when the dictionary is null or has no such key.
	/// </summary>
	public static TValue SafeGet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defValue) {
		TValue value;
		if (dict != null && key != null && dict.TryGetValue(key, out value)) {
			return value;
		}
		return defValue;
	}

	/// <summary>
	/// Adds or replaces the value for key; a null dictionary or key is ignored.
	/// </summary>
	public static void SafeSet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value) {
		if (dict == null || key == null) {
			return;
		}
		dict[key] = value;
	}

	/// <summary>
	/// Gives every value of the key enum an entry of defValue. Keys already present keep their value
	/// unless overwrite is set. Returns the same dictionary.
	/// </summary>
	public static Dictionary<TKey, TValue> DefValueForEnumKey<TKey, TValue>(this Dictionary<TKey, TValue> dict, TValue defValue, bool overwrite = false) where TKey : struct, Enum {
		foreach (TKey key in Enum.GetValues(typeof(TKey))) {
			if (overwrite || !dict.ContainsKey(key)) {
				dict[key] = defValue;
			}
		}
		return dict;
	}

	/// <summary>
	/// The value for key, else the value for defKey, else the type's default.
	/// </summary>
	public static TValue SafeGetByDefKey<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TKey defKey) {
		TValue value;
		if (dict != null && key != null && dict.TryGetValue(key, out value)) {
			return value;
		}
		return dict.SafeGet(defKey, default(TValue));
	}

	/// <summary>
	/// The enum value's name, e.g. MageAppUILang.en gives "en".
	/// </summary>
	public static string ConvertToString(this Enum value) {
		return value.ToString();
	}

	/// <summary>
	/// Prefixes a log message with the game time, e.g. "[12.50] message".
	/// </summary>
	public static string AddTime(this string message) {
		return "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + message;
	}

	/// <summary>
	/// The first object named name among all descendants (inactive ones too), depth first, or null.
	/// </summary>
	public static GameObject FindChild(this GameObject obj, string name) {
		if (obj == null) {
			return null;
		}
		Transform tr = obj.transform;
		for (int i = 0; i < tr.childCount; i++) {
			Transform child = tr.GetChild(i);
			if (child.name == name) {
				return child.gameObject;
			}
			GameObject found = child.gameObject.FindChild(name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
