using System;
using System.Globalization;
using UnityEngine;

namespace MageCommonTools {
	/// <summary>
	/// App versions, store links and sister apps on the device.
	/// </summary>
	public static class MgCommonTools {
		const string _STORE_URI_PREFIX = "market://details?id=";

		/// <summary>
		/// Reads "major.minor.build.revision"; missing or non-numeric parts are 0, so "1.2" gives
		/// 1.2.0.0 and null gives 0.0.0.0. Parts after the fourth are ignored.
		/// </summary>
		public static Version GetAppVersion(string version) {
			int[] parts = new int[4];
			if (!string.IsNullOrEmpty(version)) {
				string[] texts = version.Trim().Split('.');
				for (int i = 0; i < parts.Length && i < texts.Length; i++) {
					int value;
					if (int.TryParse(texts[i], NumberStyles.None, CultureInfo.InvariantCulture, out value)) {
						parts[i] = value;
					}
				}
			}
			return new Version(parts[0], parts[1], parts[2], parts[3]);
		}

		/// <summary>
		/// Store version code of an app version, two digits for each part after major: 1.2.3.4 gives
		/// 1020304.
		/// </summary>
		public static int GetAppBundleCode(Version version) {
			return GetAssetBundleCode(version) * 100 + Part(version.Revision);
		}

		/// <summary>
		/// Asset bundle version of an app version; the revision is left out, so all revisions of a
		/// build share their bundles: 1.2.3.4 gives 10203.
		/// </summary>
		public static int GetAssetBundleCode(Version version) {
			return Part(version.Major) * 10000 + Part(version.Minor) * 100 + Part(version.Build);
		}

		public static string GetAppStoreUri(string appId) {
			return _STORE_URI_PREFIX + appId;
		}

		/// <summary>
		/// Key prefix for the saved data of a type: the type's name.
		/// </summary>
		public static string GetTypeToPlayerPrefs<T>() {
			return typeof(T).Name;
		}

		public static bool IsAppInstalled(string appId) {
			return SysUtilsProxy.AppIsInstalled(appId);
		}

		/// <summary>
		/// URI that opens an installed app; an app's URL scheme is its app id (see AppSettings.appUrlScheme).
		/// </summary>
		public static string GetAppLocalUri(string appId) {
			return appId + "://";
		}

		/// <summary>
		/// Opens the app's store page.
		/// </summary>
		public static void GetAppInStore(string appId) {
			Application.OpenURL(GetAppStoreUri(appId));
		}

		static int Part(int versionPart) {
			// System.Version gives -1 for parts it was not built with.
			return versionPart < 0 ? 0 : versionPart;
		}
	}
}
