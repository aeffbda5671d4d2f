/*
 * Wraps System.Enum lookups in generic helpers that catch every exception. On failure they fall
 * back to an empty string, default(T), null or zero, so a non-enum T or bad input never throws to
 * the caller.
 */
using System;
using UnityEngine;

public static class EnumTools {

	public static string GetName<T>(T enumValue) {
		try {
			return Enum.GetName(typeof(T), enumValue);
		} catch {
			return string.Empty;
		}
	}

	public static T Parse<T>(string inputString) {
		try {
			return (T) Enum.Parse(typeof(T), inputString);
		} catch {
			return default(T);
		}
	}

	public static T[] GetValues<T>() {
		try {
			return Enum.GetValues(typeof(T)) as T[];
		} catch {
			return null;
		}
	}

	public static int GetValuesCount<T>() {
		try {
			T[] values = GetValues<T>();
			if (values != null) {
				return values.Length;	
			} else {
				return 0;
			}
		} catch {
			return 0;
		}
	}

}
