using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Key-value store of the app's own state, kept apart from PlayerPrefs in a JSON file under
/// Application.persistentDataPath. The file is read on first use; changes stay in memory until
/// Save. Every value is stored as text, so the indexer also sees int and float keys.
/// </summary>
public class MgLocalPrefs {
	const string _FILE_NAME = "mg_local_prefs.json";

	[Serializable]
	class PrefsEntry {
		public string key;
		public string value;
	}

	[Serializable]
	class PrefsFile {
		public List<PrefsEntry> entries = new List<PrefsEntry>();
	}

	static MgLocalPrefs _instance;

	public static MgLocalPrefs instance {
		get {
			if (_instance == null) {
				_instance = new MgLocalPrefs();
				_instance.Load();
			}
			return _instance;
		}
	}

	readonly Dictionary<string, string> _values = new Dictionary<string, string>();
	bool _changed;

	static string _FilePath {
		get { return Path.Combine(Application.persistentDataPath, _FILE_NAME); }
	}

	public bool HasKey(string key) {
		return key != null && _values.ContainsKey(key);
	}

	public void DeleteKey(string key) {
		if (key != null && _values.Remove(key)) {
			_changed = true;
		}
	}

	/// <summary>
	/// Sets value and returns true when the key holds an int; otherwise value is left as it is.
	/// </summary>
	public bool GetInt(string key, ref int value) {
		int parsed;
		string text = this[key];
		if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) {
			value = parsed;
			return true;
		}
		return false;
	}

	public void SetInt(string key, int value) {
		this[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Sets value and returns true when the key holds a number; otherwise value is left as it is.
	/// </summary>
	public bool GetFloat(string key, ref float value) {
		float parsed;
		string text = this[key];
		if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) {
			value = parsed;
			return true;
		}
		return false;
	}

	public void SetFloat(string key, float value) {
		this[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The stored text, or null for a missing key. Setting null deletes the key.
	/// </summary>
	public string this[string key] {
		get {
			string value;
			return key != null && _values.TryGetValue(key, out value) ? value : null;
		}
		set {
			if (key == null) {
				return;
			}
			if (value == null) {
				DeleteKey(key);
				return;
			}
			string old;
			if (!_values.TryGetValue(key, out old) || old != value) {
				_values[key] = value;
				_changed = true;
			}
		}
	}

	/// <summary>
	/// Writes the file when something changed since the last save, or always when force is set.
	/// </summary>
	public void Save(bool force) {
		if (!_changed && !force) {
			return;
		}
		PrefsFile file = new PrefsFile();
		foreach (KeyValuePair<string, string> pair in _values) {
			file.entries.Add(new PrefsEntry { key = pair.Key, value = pair.Value });
		}
		try {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(_FilePath, JsonUtility.ToJson(file, true));
			_changed = false;
		} catch (Exception e) {
			Debug.LogWarning("MgLocalPrefs: cannot write '" + _FilePath + "': " + e.Message);
		}
	}

	void Load() {
		_values.Clear();
		string path = _FilePath;
		if (!File.Exists(path)) {
			return;
		}
		try {
			PrefsFile file = JsonUtility.FromJson<PrefsFile>(File.ReadAllText(path));
			if (file == null || file.entries == null) {
				return;
			}
			foreach (PrefsEntry entry in file.entries) {
				if (entry != null && entry.key != null && entry.value != null) {
					_values[entry.key] = entry.value;
				}
			}
		} catch (Exception e) {
			// A broken file is left as it is until the next save replaces it.
			Debug.LogWarning("MgLocalPrefs: cannot read '" + path + "': " + e.Message);
		}
	}
}
