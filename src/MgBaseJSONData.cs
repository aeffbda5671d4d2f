using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of data classes kept as JSON (JsonUtility: public and [SerializeField] fields).
/// </summary>
[Serializable]
public class MgBaseJSONData<T> where T : MgBaseJSONData<T> {

	/// <summary>
	/// The object the JSON text describes, or null when the text is empty or not valid.
	/// </summary>
	public static T CreateFromString(string json) {
		if (string.IsNullOrEmpty(json)) {
			return null;
		}
		try {
			return JsonUtility.FromJson<T>(json);
		} catch (Exception e) {
			Debug.LogWarning(typeof(T).Name + ": cannot parse JSON: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// The object in the JSON file at path, or null when the file is missing or not valid.
	/// </summary>
	public static T CreateFromFile(string path) {
		try {
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
				return null;
			}
			return CreateFromString(File.ReadAllText(path));
		} catch (Exception e) {
			Debug.LogWarning(typeof(T).Name + ": cannot read '" + path + "': " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes this object as JSON to path (indented when prettyPrint is set); false when the file
	/// cannot be written.
	/// </summary>
	public bool SaveToFile(string path, bool prettyPrint) {
		try {
			File.WriteAllText(path, JsonUtility.ToJson(this, prettyPrint));
			return true;
		} catch (Exception e) {
			Debug.LogWarning(typeof(T).Name + ": cannot write '" + path + "': " + e.Message);
			return false;
		}
	}
}
