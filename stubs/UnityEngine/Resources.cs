// Stand-in for the Unity engine's assets: Resources (JSON prefabs and assets, text, WAV), TextAsset, AudioClip, JsonUtility, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
	public class TextAsset : Object {
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override string ToString() { return text; }
	}

	public class AudioClip : Object {
		public float length { get; set; }
		public int frequency { get; set; }
		public int channels { get; set; }

		// Length from the WAV header: the data chunk's size over the byte rate.
		internal static AudioClip FromWav(string name, byte[] wav) {
			var clip = new AudioClip { name = name };
			int byteRate = 0;
			for (int pos = 12; pos + 8 <= wav.Length;) {
				string id = Encoding.ASCII.GetString(wav, pos, 4);
				int size = BitConverter.ToInt32(wav, pos + 4);
				if (id == "fmt ") {
					clip.channels = BitConverter.ToInt16(wav, pos + 10);
					clip.frequency = BitConverter.ToInt32(wav, pos + 12);
					byteRate = BitConverter.ToInt32(wav, pos + 16);
				}
				else if (id == "data" && byteRate > 0) clip.length = size / (float)byteRate;
				pos += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type) {
			string key = type.FullName + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found) return found;
			found = null;
			var exts = typeof(TextAsset).IsAssignableFrom(type) ? new[] { ".json", ".txt", ".bytes" }
				: typeof(AudioClip).IsAssignableFrom(type) ? new[] { ".wav" }
				: typeof(ScriptableObject).IsAssignableFrom(type) ? new[] { ".asset" }
				: typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) ? new[] { ".prefab" }
				: new[] { ".prefab", ".asset", ".json", ".txt", ".bytes", ".wav" };
			foreach (var root in Player.ResourceRoots) {
				foreach (var ext in exts) {
					var file = Path.Combine(root, path + ext);
					if (!File.Exists(file)) continue;
					found = LoadFile(file, ext, Path.GetFileName(path), type);
					break;
				}
				if (found != null) break;
			}
			if (found is GameObject && typeof(Component).IsAssignableFrom(type)) found = ((GameObject)found).GetComponent(type);
			if (found != null) cache[key] = found;
			return found;
		}

		static Object LoadFile(string file, string ext, string name, Type type) {
			switch (ext) {
				case ".prefab":
					return Serializer.BuildPrefab(JObject.Parse(File.ReadAllText(file)));
				case ".asset":
					var json = JObject.Parse(File.ReadAllText(file));
					var t = json["type"] != null ? Serializer.FindType((string)json["type"]) : type;
					json.Remove("type");
					var so = ScriptableObject.CreateInstance(t);
					Serializer.Populate(so, json, null);
					so.name = name;
					return so;
				case ".wav":
					return AudioClip.FromWav(name, File.ReadAllBytes(file));
				default:
					return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
			}
		}

		/// <summary>
		/// Unlike Unity, which frees unreferenced assets over the following frames, this stub
		/// returns an operation already done and leaves the load cache untouched.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class JsonUtility {
		public static string ToJson(object obj) { return ToJson(obj, false); }
		/// <summary>
		/// Unlike Unity's JsonUtility, which writes only serializable fields and writes engine
		/// object references as instance IDs, this also writes properties that have a setter and
		/// writes object references as null.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint) { return Serializer.Write(obj, prettyPrint); }
		public static T FromJson<T>(string json) { return (T)Serializer.Read(json, typeof(T)); }
		public static object FromJson(string json, Type type) { return Serializer.Read(json, type); }
	}

	/// <summary>Kept in PlayerPrefs.json under persistentDataPath; written by Save() and on quit.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, JToken> values;
		static string File_ { get { return Path.Combine(Player.PersistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JToken> Values {
			get {
				if (values == null)
					values = File.Exists(File_) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(File_)) : new Dictionary<string, JToken>();
				return values;
			}
		}
		internal static void Unload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, JTokenType.Integer, defaultValue); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, JTokenType.Float, defaultValue); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, JTokenType.String, defaultValue); }
		static T Get<T>(string key, JTokenType type, T def) {
			JToken v;
			return Values.TryGetValue(key, out v) && v.Type == type ? v.ToObject<T>() : def;
		}
		public static void Save() {
			Directory.CreateDirectory(Player.PersistentDataPath);
			File.WriteAllText(File_, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}
}
