using UnityEngine;

public static class MgUnityHelper {

	/// <summary>
	/// The platform this build is made for: the Android build.
	/// </summary>
	public static MageAppPlatform platform {
		get { return MageAppPlatform.android; }
	}

	/// <summary>
	/// Loads Resources/&lt;subPath&gt;&lt;name&gt;. Resources paths carry no extension, so ext only
	/// names the asset's file type. Throws when there is no such asset, so callers can fall back.
	/// </summary>
	public static T CreateFromResources<T>(string subPath, string name, string ext) where T : Object {
		T asset = Resources.Load<T>(subPath + name);
		if (asset == null) {
			throw new System.IO.FileNotFoundException("No " + typeof(T).Name + " asset at Resources/" + subPath + name + ext);
		}
		return asset;
	}
}
