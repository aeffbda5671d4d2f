// Stand-in for the Unity engine's static services: Time, Debug, Application, Screen, Input, GUI, SceneManager, Analytics, RemoteSettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	public static class Time {
		public static float timeScale { get; set; } = 1;
		public static float time { get { return (float)Player.time; } }
		public static float deltaTime { get { return Player.FrameTime * timeScale; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)Player.time; } }
		public static int frameCount { get { return Player.frameCount; } }
	}

	public static class Debug {
		/// <summary>
		/// Always true in this stub, whereas Unity reports false in a non-development player build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
		// Lines are drawn only in the editor's scene view; there is none here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application {
		public static string persistentDataPath {
			get { Directory.CreateDirectory(Player.PersistentDataPath); return Player.PersistentDataPath; }
		}
		public static NetworkReachability internetReachability {
			get { return Player.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static SystemLanguage systemLanguage { get { return Player.SystemLanguage; } }
		/// <summary>
		/// Fixed at Android in this stub, whereas Unity reports the platform the player actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Only prints the URL and opens nothing, unlike Unity, which hands the URL to the system
		/// browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 unless the host sets them, whereas Unity reports the real display
		/// resolution.
		/// </summary>
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input {
		public static bool GetKeyUp(KeyCode key) { return Player.keysUp.Contains(key); }
		public static void ResetInputAxes() { Player.keysUp.Clear(); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent {
		public string text;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}
	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public float fixedWidth, fixedHeight;
	}
	public class GUISkin {
		public GUIStyle button = new GUIStyle();
		public GUIStyle verticalSliderThumb = new GUIStyle();
	}
	/// <summary>Immediate-mode GUI: a button answers true once for a label the host clicked.</summary>
	public static class GUI {
		public static GUISkin skin { get; } = new GUISkin();
		public static bool Button(Rect position, string text) { return Player.guiClicks.Remove(text); }
		/// <summary>
		/// Ignores the position and draws nothing. It takes the first queued click whose text
		/// parses as an invariant-culture float, consumes it, and returns it clamped between the
		/// two bounds. With no such click it returns value unchanged. Unity's slider instead
		/// follows the pointer.
		/// </summary>
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) {
			foreach (var click in Player.guiClicks.ToArray()) {
				float v;
				if (float.TryParse(click, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) {
					Player.guiClicks.Remove(click);
					return Mathf.Clamp(v, Math.Min(topValue, bottomValue), Math.Max(topValue, bottomValue));
				}
			}
			return value;
		}
	}

	/// <summary>The remote config server, answered from the UNITY_REMOTE_SETTINGS file; its values arrive at frame 3.</summary>
	public static class RemoteSettings {
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		static JObject values = new JObject();

		internal static void Reset() { values = new JObject(); Updated = null; }
		internal static void Arrive() {
			var file = Player.RemoteSettingsFile;
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
			values = JObject.Parse(File.ReadAllText(file));
			if (Updated != null) Updated();
		}
		public static bool HasKey(string key) { return values[key] != null; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return values[key] != null ? (int)values[key] : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return values[key] != null ? (float)values[key] : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return values[key] != null ? (string)values[key] : defaultValue; }
		public static bool GetBool(string key) { return GetBool(key, false); }
		public static bool GetBool(string key, bool defaultValue) { return values[key] != null ? (bool)values[key] : defaultValue; }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }
	public struct Scene {
		public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
		public int buildIndex { get; }
		public string name { get; }
		// Objects kept by DontDestroyOnLoad belong to no loaded scene.
		public GameObject[] GetRootGameObjects() {
			return Player.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray();
		}
	}
	public static class SceneManager {
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return Player.activeScene; }
		public static void LoadScene(int sceneBuildIndex) { Player.RequestScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { Player.RequestScene(Player.SceneIndex(sceneName)); }
		/// <summary>
		/// Always passes LoadSceneMode.Single, whereas Unity passes the mode the scene was actually
		/// loaded with.
		/// </summary>
		internal static void RaiseLoaded(Scene scene) { if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single); }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
	}
}

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok }
	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		/// <summary>
		/// Only prints the event name and its key=value pairs and always returns Ok. Unity sends
		/// the event to its analytics service and can return other results.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			var pairs = (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			Console.WriteLine("Analytics " + customEventName + " {" + string.Join(",", pairs) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		public static EventSystem current { get; set; }
		void OnEnable() { if (current == null) current = this; }
		void OnDisable() { if (current == this) current = null; }
	}
}
