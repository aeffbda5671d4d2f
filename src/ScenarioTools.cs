using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads and edits scenario lines (see ScenarioPlayer): a line is its tab (leading white space)
/// and its command, whose arguments are split on spaces.
/// </summary>
public static class ScenarioTools {
	const string _MAIN_CAMERA = "MainCamera";
	const string _SUPER_CAMERA_COMPONENT = "Caltavel_SuperCamera";

	public static string GetLineTab(string line) {
		return line.Substring(0, line.Length - line.TrimStart().Length);
	}

	public static string RemoveLineTab(string line) {
		return line.TrimStart();
	}

	static string[] Words(string line) {
		return RemoveLineTab(line).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	static string Join(string line, IEnumerable<string> words) {
		return GetLineTab(line) + string.Join(" ", words.ToArray());
	}

	static string Number(float value) {
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Length of the voice clip Sounds/&lt;current language&gt;/&lt;name&gt;; 0 when there is none.
	/// </summary>
	public static float GetVoiceoverLength(string voiceName) {
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + AppStateProxy.CurrentLangStr + "/" + voiceName);
		return clip != null ? clip.length : 0f;
	}

	/// <summary>
	/// The seconds of a "wait" line, or defaultValue for any other line.
	/// </summary>
	public static float ParseWaitComand(string line, float defaultValue) {
		string[] words = Words(line);
		float seconds;
		if (words.Length > 1 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			return seconds;
		}
		return defaultValue;
	}

	/// <summary>
	/// A "setactive" line with the given value (0 or 1) in place of its own.
	/// </summary>
	public static string InvertSetactiveCommand(string line, int value) {
		string[] words = Words(line);
		if (words.Length < 3 || words[0] != "setactive") {
			return line;
		}
		words[2] = value.ToString();
		return Join(line, words);
	}

	public static bool CheckIfLineIsAboutMainCamAnim(string line) {
		string[] words = Words(line);
		return words.Length > 2 && words[0] == "anim" && words[1] == _MAIN_CAMERA;
	}

	public static bool CheckIfLineIsAboutMainCamCustomAnim(string line) {
		string[] words = Words(line);
		return words.Length > 4 && words[0] == "customanim" && words[1] == _MAIN_CAMERA;
	}

	/// <summary>
	/// A main-camera custom animation of the super camera's fields.
	/// </summary>
	public static bool CheckIfLineIsAboutMainCamSuperCustomAnim(string line) {
		return CheckIfLineIsAboutMainCamCustomAnim(line) && Words(line)[2].StartsWith(_SUPER_CAMERA_COMPONENT + ".");
	}

	/// <summary>
	/// How long an animation line plays: a custom animation its time, an "anim" line its clip's
	/// length over its speed. isAsync says whether the line runs asynchronously; defaultLength is
	/// given when the object or clip is not found.
	/// </summary>
	public static float GetAnimLength(string line, bool isAsync, bool isCustomAnim, float defaultLength) {
		List<string> words = Words(line).ToList();
		if (isAsync) {
			words.Remove("async");
		}
		if (isCustomAnim) {
			string time = words.FirstOrDefault(w => w.StartsWith("time="));
			return time != null ? float.Parse(time.Substring(5), CultureInfo.InvariantCulture) : defaultLength;
		}
		if (words.Count < 3 || words[0] != "anim") {
			return defaultLength;
		}
		GameObject obj = ScenarioPlayer.FindObject(words[1]);
		Animation animation = obj != null ? obj.GetComponent<Animation>() : null;
		AnimationClip clip = animation != null ? animation.GetClip(words[2]) : null;
		if (clip == null) {
			return defaultLength;
		}
		string speed = words.FirstOrDefault(w => w.StartsWith("speed="));
		float speedValue = speed != null ? float.Parse(speed.Substring(6), CultureInfo.InvariantCulture) : 1f;
		return speedValue > 0 ? clip.length / speedValue : defaultLength;
	}

	static string SetAsync(string line, bool isAsync) {
		List<string> words = Words(line).ToList();
		words.Remove("async");
		if (isAsync) {
			words.Add("async");
		}
		return Join(line, words);
	}

	static string SetKey(string line, string key, float value) {
		List<string> words = Words(line).ToList();
		int index = words.FindIndex(w => w.StartsWith(key + "="));
		string word = key + "=" + Number(value);
		if (index >= 0) {
			words[index] = word;
		} else {
			words.Insert(words.Contains("async") ? words.IndexOf("async") : words.Count, word);
		}
		return Join(line, words);
	}

	public static string SetAsyncToMainCameraCustomAnim(string line, bool isAsync) {
		return CheckIfLineIsAboutMainCamCustomAnim(line) ? SetAsync(line, isAsync) : line;
	}

	public static string SetTimeToMainCameraCustomAnim(string line, float time) {
		return CheckIfLineIsAboutMainCamCustomAnim(line) ? SetKey(line, "time", time) : line;
	}

	/// <summary>
	/// The custom animation played back: from and to swapped, with the given time and async flag.
	/// </summary>
	public static string ReverseMainCameraCustomAnim(string line, float time, bool isAsync) {
		if (!CheckIfLineIsAboutMainCamCustomAnim(line)) {
			return line;
		}
		string[] words = Words(line);
		string from = words[3];
		words[3] = words[4];
		words[4] = from;
		return SetAsync(SetKey(Join(line, words), "time", time), isAsync);
	}

	public static string SetSpeedAndAsyncToMainCamAnim(string line, float speed, bool isAsync) {
		return CheckIfLineIsAboutMainCamAnim(line) ? SetAsync(SetKey(line, "speed", speed), isAsync) : line;
	}

	public static void SetGameObjectVarValue(string name, GameObject value) {
		ScenarioPlayer.SetVar(name, value);
	}

	public static void SetIntVarValue(string name, int value) {
		ScenarioPlayer.SetVar(name, value);
	}

	public static void SetStringVarValue(string name, string value) {
		ScenarioPlayer.SetVar(name, value);
	}
}
