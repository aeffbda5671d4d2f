using System;
using UnityEngine;

/// <summary>
/// Project settings of the active platform, from Resources/Settings/PrjSettings_&lt;platform&gt;
/// when that asset exists, else the defaults below.
/// </summary>
public class PrjSettings : ScriptableObject {
	const string _SUB_PATH = "Settings/";
	const string _ASSET_NAME = "PrjSettings";

	[Serializable]
	public class PrjPlatformSettings {
		// the project takes touches through InputMT
		public bool usingInputMT = true;
	}

	static PrjSettings _instance;

	public static PrjSettings instance {
		get {
			if (_instance == null) {
				_instance = MgUnityHelper.CreateFromResources<PrjSettings>(_SUB_PATH, GetAssetNameToActivePlatform(_ASSET_NAME), ".asset");
				if (_instance == null) {
					_instance = ScriptableObject.CreateInstance<PrjSettings>();
				}
			}
			return _instance;
		}
	}

	public PrjPlatformSettings activePlatformSettings = new PrjPlatformSettings();

	/// <summary>
	/// Name of the asset for the active platform: "AppSettings" gives "AppSettings_android".
	/// </summary>
	public static string GetAssetNameToActivePlatform(string name) {
		return name + "_" + MgUnityHelper.platform.ConvertToString();
	}
}
