using UnityEngine;

public static class MgUnityHelper {

	/// <summary>
	/// The platform this build is made for: the Android build.
	/// </summary>
	public static MageAppPlatform platform {
		get { return MageAppPlatform.android; }
	}

	/// <summary>
	/// Loads Resources/&lt;subPath&gt;&lt;name&gt;; null when there is no such asset. Resources paths
	/// carry no extension, so ext only names the asset's file type.
	/// </summary>
	public static T CreateFromResources<T>(string subPath, string name, string ext) where T : Object {
		return Resources.Load<T>(subPath + name);
	}
}
