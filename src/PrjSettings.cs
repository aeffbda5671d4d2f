using System;
using UnityEngine;

/// <summary>
/// Project settings of the active platform.
/// </summary>
public class PrjSettings : ScriptableObject {

	[Serializable]
	public class PrjPlatformSettings {
		// the project takes touches through InputMT
		public bool usingInputMT = true;
	}

	static PrjSettings _instance;

	public static PrjSettings instance {
		get {
			if (_instance == null) {
				_instance = ScriptableObject.CreateInstance<PrjSettings>();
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
