/*
 * String helpers that take cross-promotion bundle names apart and build object names from them.
 * Names are cut at the "prefab-" prefix, at the first "ico" or "banner" marker, and at the last
 * dash before ".unity3d", all found ignoring case. Object names are built as
 * "<appTag>-<type>-<lang>".
 */
namespace RENNOVIA.Services.CrossPromotion
{
    public static class StringUtility
	{
		private static string _prefabBundlePrefix	{ get {	return CrossConstants.defaultPrefabBundleName	+ "-";	}}

		/// <summary>
		/// For "prefab-puzzle-ico-en.unity3d" the cut starts after "prefab-" at 7 and ends one
		/// before "ico" at 13, giving "puzzle". Without the prefix it starts at 0, and without a
		/// marker it runs to the end. A marker found before the prefix ends gives a negative
		/// length, and Substring throws.
		/// </summary>
		public static string GetShortBundle(string fullBundleName)
		{
			if (string.IsNullOrEmpty(fullBundleName))
				return string.Empty;
			int index				= LastLetterInWordIndex(fullBundleName, _prefabBundlePrefix);
			int cutStartIndex		= (index != -1)? index : 0;
			// "ico" is tried first; a marker at position 0 also yields -1 here, and only then is
			// "banner" tried.
			index 					= fullBundleName.IndexOf(CrossConstants.defaultIcoBundleName, System.StringComparison.CurrentCultureIgnoreCase) - 1;
			if (index <= -1)
				index = fullBundleName.IndexOf(CrossConstants.defaultBannerBundleName, System.StringComparison.CurrentCultureIgnoreCase) - 1;
			int cutEndIndex			= (index > -1)? index : fullBundleName.Length;
			return fullBundleName.Substring(cutStartIndex, cutEndIndex - cutStartIndex);
		}

		public static string GetBundleLoaderName(string bundleName)
		{
			// ShortBundleName keeps the marker, so the example name above gives "puzzle-ico" here,
			// where GetShortBundle gives "puzzle".
			return "azure_bundle_downloader_" + ShortBundleName(bundleName);
		}

		/// <summary>
		/// e.g. appTag "puzzle" with MageAppUILang.none gives "puzzle-ico-none".
		/// </summary>
		public static string GetIconObjName(string appTag, MageAppUILang lang)
		{
			return GetPrefabObjName(appTag, lang, CrossConstants.defaultIcoBundleName);
		}

		public static string GetBannerObjName(string appTag, MageAppUILang lang)
		{
			return GetPrefabObjName(appTag, lang, CrossConstants.defaultBannerBundleName);
		}

		/// <summary>
		/// For "prefab-puzzle-ico-en.unity3d" the text between the last dash and ".unity3d" is
		/// "en", which is converted to MageAppUILang. No extension, no dash or a failed conversion
		/// gives none. A dash after the extension makes Substring throw outside the try.
		/// </summary>
		public static MageAppUILang GetLangFromBundleName(string bundleName)
		{
			if (string.IsNullOrEmpty(bundleName))
				return MageAppUILang.none;
			int lastIndexOfUnity		= bundleName.IndexOf(".unity3d", System.StringComparison.CurrentCultureIgnoreCase);
			if (lastIndexOfUnity == -1)
				return MageAppUILang.none;
			int lastDashIndex			= bundleName.LastIndexOf(@"-", System.StringComparison.CurrentCultureIgnoreCase);
			if (lastDashIndex == -1)
				return MageAppUILang.none;
			string langStr				= bundleName.Substring(lastDashIndex + 1, lastIndexOfUnity - lastDashIndex - 1);
			try
			{
				return MgUnityExtension.ConverToEnum<MageAppUILang>(langStr);
			}
			catch
			{
				return MageAppUILang.none;
			}
		}

		/// <summary>
		/// Returns the index just past the first case-insensitive match, or -1 when either string
		/// is empty or nothing matches; e.g. "prefab-" in "prefab-puzzle" gives 7.
		/// </summary>
		private static int LastLetterInWordIndex(string sentence, string word)
		{
			if (string.IsNullOrEmpty(sentence) || string.IsNullOrEmpty(word))
				return -1;
			int index		= sentence.IndexOf(word, System.StringComparison.CurrentCultureIgnoreCase);
			return (index == -1)? -1 : index + word.Length;
		}

		private static string ShortBundleName(string fullBundleName)
		{
			if (string.IsNullOrEmpty(fullBundleName))
				return string.Empty;
				
			int index			= LastLetterInWordIndex(fullBundleName, _prefabBundlePrefix);
			int cutStartIndex	= (index != -1)? index : 0;
			index				= LastLetterInWordIndex(fullBundleName, CrossConstants.defaultIcoBundleName);
			if (index == -1)
				index			= LastLetterInWordIndex(fullBundleName, CrossConstants.defaultBannerBundleName);
			int cutEndIndex		= (index != -1)? index : fullBundleName.Length;
			return fullBundleName.Substring(cutStartIndex, cutEndIndex - cutStartIndex);
		}

		private static string GetPrefabObjName(string appTag, MageAppUILang lang, string bundleType)
		{
			return $"{appTag}-{bundleType}-{lang.ToString()}";
		}
	}
}
