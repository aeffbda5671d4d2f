/*
 * Sends custom events to Unity Analytics; the one-parameter overload wraps its pair in a
 * dictionary for the other, which, when logging is asked in a debug build, also logs each
 * parameter and the game time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends custom events to Unity Analytics.
/// </summary>
public static class UnityAnalyticsWrapper {

	/// <summary>
	/// An event with one parameter.
	/// </summary>
	public static void SendEvent(string eventName, string parameterName, object value, bool logResult = false) {
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add(parameterName, value);
		SendEvent(eventName, eventData, logResult);
	}

	public static void SendEvent(string eventName, Dictionary<string, object> eventData, bool logResult = false) {
		UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);

		if (logResult && Debug.isDebugBuild) {
			List<string> parameters = new List<string>();
			foreach (KeyValuePair<string, object> pair in eventData) {
				// A null value concatenates as an empty string, so it logs as ''.
				parameters.Add(pair.Key + " = '" + pair.Value + "'");
			}
			Debug.Log("Analytics event '" + eventName + "': " + string.Join(", ", parameters.ToArray()) + " at " + Time.time);
		}
	}
}
