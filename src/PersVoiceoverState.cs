using UnityEngine;

/// <summary>
/// Whether the characters speak; saved, on by default.
/// </summary>
public static class PersVoiceoverState {
	const string _PREFS_KEY = "persVoiceover";

	public static bool IsEnabled {
		get { return PlayerPrefs.GetInt(_PREFS_KEY, 1) == 1; }
		set { PlayerPrefs.SetInt(_PREFS_KEY, value ? 1 : 0); }
	}
}
