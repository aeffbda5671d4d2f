public static class RemoteSettingsWrapper {

	/// <summary>
	/// Remote settings keys carry the platform in front: "cp_placement" gives "android_cp_placement".
	/// </summary>
	public static string GetPlatformDependantKey(string key) {
		return MgUnityHelper.platform.ConvertToString() + "_" + key;
	}
}
