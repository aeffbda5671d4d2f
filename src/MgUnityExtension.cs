using System;

public static class MgUnityExtension {

	/// <summary>
	/// Parses an enum value name, ignoring case; throws when the text names no value.
	/// </summary>
	public static T ConverToEnum<T>(this string value) where T : struct {
		return (T)Enum.Parse(typeof(T), value, true);
	}
}
