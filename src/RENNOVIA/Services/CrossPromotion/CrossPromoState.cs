using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// JSON list of the sister apps to promote, per interface language in display order. Kept like
	/// AppsIdentifiersState: a saved copy, else the bundled one, else an empty state.
	/// </summary>
	[Serializable]
	public class CrossPromoState : MgBaseJSONData<CrossPromoState>
	{
		private const int revision = 1;
		private const string nestedFolder = "svc-cross-promo";

		/// <summary>
		/// "crosspromostate-1": changing revision renames both the local and the remote file.
		/// </summary>
		private static string assetName
		{
			get
			{
				return typeof(CrossPromoState).Name.ToLower() + "-" + revision.ToString();
			}
		}

		public static string assetNameWithExtension
		{
			get
			{
				return assetName + ".json";
			}
		}

		private static string localResource
		{
			get
			{
				return Application.persistentDataPath + "/" + nestedFolder + "/" + assetNameWithExtension;
			}
		}

		[SerializeField] private string _schemaVersion = "20180301";
		[SerializeField] private int _codeVersion;
		[SerializeField] private List<LangAppsList> _languages = new List<LangAppsList>();

		/// <summary>
		/// Blob path of an app's own list, "app-config/release/&lt;tag&gt;/crosspromostate-1.json", or of
		/// the global list when the tag is empty.
		/// </summary>
		public static string BuildRemoteUri(string appTag)
		{
			string folder = string.IsNullOrEmpty(appTag) ? string.Empty : appTag + "/";
			return "app-config/release/" + folder + assetNameWithExtension;
		}

		/// <summary>
		/// Never null, since the controller compares its version straight away.
		/// </summary>
		public static CrossPromoState CreateInstanceFromSavedData()
		{
			CrossPromoState state = CreateFromFile(localResource);
			if (state == null)
			{
				TextAsset bundled = Resources.Load<TextAsset>(nestedFolder + "/" + assetName);
				state = bundled != null ? CreateFromString(bundled.text) : null;
			}
			return state ?? new CrossPromoState();
		}

		/// <summary>
		/// The list of the language, else the one of MageAppUILang.none; null when neither is there.
		/// </summary>
		public List<AppBundleInfo> GetTagsListForLanguage(MageAppUILang lang)
		{
			LangAppsList list = _languages.Find(l => l.lang == lang) ?? _languages.Find(l => l.lang == MageAppUILang.none);
			return list != null ? list.apps : null;
		}

		public bool IsEqualVersion(int otherCodeVersion)
		{
			return _codeVersion == otherCodeVersion;
		}

		public bool SaveToFile()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(localResource));
			return SaveToFile(localResource, true);
		}
	}

	[Serializable]
	public class LangAppsList
	{
		public MageAppUILang lang;
		public List<AppBundleInfo> apps = new List<AppBundleInfo>();
	}

	/// <summary>
	/// One sister app to promote: its tag, and the interface languages its promo is made for (none
	/// listed: every language).
	/// </summary>
	[Serializable]
	public class AppBundleInfo
	{
		public string appTag;
		public List<MageAppUILang> languages = new List<MageAppUILang>();

		/// <summary>
		/// An app is never promoted to itself, and only in a language its promo is made for.
		/// </summary>
		public bool IsLegit(MageAppUILang lang)
		{
			if (string.IsNullOrEmpty(appTag) || appTag == AppSettings.instance.appInfo.appTag)
			{
				return false;
			}
			return languages == null || languages.Count == 0 || languages.Contains(lang);
		}
	}
}
