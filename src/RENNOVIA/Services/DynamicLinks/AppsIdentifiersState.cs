/*
 * Stores the app identifier list with its code version as JSON, loading it from the persistent
 * copy, else from a bundled Resources text asset, else starting empty. A tag-to-info dictionary is
 * built from the list by RefreshTags and isn't serialized, so it has to be rebuilt after each load
 * or list change; CreateInstance, the identifiers setter and the controller do this. Resource
 * paths come from the type name and revision and are cached in static fields after first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RENNOVIA.Services.DynamicLinks
{
	[Serializable]
	public class AppsIdentifiersState : MgBaseJSONData<AppsIdentifiersState>
	{
		public static string assetName
		{
			get
			{
				if (_assetName == null)
				{
					// The lower-cased type name plus the revision: "appsidentifiersstate-1".
					_assetName = typeof(AppsIdentifiersState).Name.ToLower() + "-" + revision.ToString();
				}
				return _assetName;
			}
		}

		public static string localResource
		{
			get
			{
				if (_localResource == null)
				{
					// e.g. "<persistentDataPath>/svc-dynamic-links/appsidentifiersstate-1.json";
					// persistentDataPath is read only on first use.
					_localResource = UnityEngine.Application.persistentDataPath + "/" + nestedFolder + "/" + assetName + ".json";
				}
				return _localResource;
			}
		}

		public static string remoteResource
		{
			get
			{

				if (String.IsNullOrEmpty(_remoteResource))
				{
					// Gives "app-config/release/appsidentifiersstate-1.json".
					_remoteResource = "app-config/release/" + assetName + ".json"; ;
				}
				return _remoteResource;
			}
		}
		public const int revision = 1;
		public const string nestedFolder = "svc-dynamic-links";

		[SerializeField] private string _schemaVersion = "20170723";
		/// <summary>
		/// Stays 1000 when nothing was loaded; the controller compares announced remote versions
		/// against this value.
		/// </summary>
		[SerializeField] private int _codeVersion = 1000;

		[SerializeField] private List<AppIdentifierInfo> _identifiers = new List<AppIdentifierInfo>();
		[NonSerialized] private Dictionary<string, AppIdentifierInfo> _tagIdentifiers = new Dictionary<string, AppIdentifierInfo>();
		private static string _assetName;
		private static string _localResource;
		private static string _remoteResource;

		public static AppsIdentifiersState CreateDefaultInstance()
		{
			return CreateInstance(localResource);
		}

		/// <summary>
		/// Tries the file, then Resources, where the path carries no extension. If both fail it
		/// returns a new empty instance, so the result is never null.
		/// </summary>
		public static AppsIdentifiersState CreateInstance(string uri)
		{
			AppsIdentifiersState defaultInstance = null;
			if (!String.IsNullOrEmpty(uri) && File.Exists(uri))
			{
				defaultInstance = CreateFromFile(uri);
			}
			if (defaultInstance == null)
			{
				TextAsset resourceIdentifiers = Resources.Load<TextAsset>(nestedFolder + "/" + assetName);
				if (resourceIdentifiers != null)
				{
					defaultInstance = CreateFromString(System.Text.Encoding.UTF8.GetString(resourceIdentifiers.bytes));
				}
			}
			if (defaultInstance == null)
				return new AppsIdentifiersState();
			defaultInstance.RefreshTags();
			return defaultInstance;
		}

		public List<AppIdentifierInfo> identifiers
		{
			get
			{
				return _identifiers;
			}
			set
			{
				_identifiers = value;
				RefreshTags();
			}
		}

		public Dictionary<string, AppIdentifierInfo> tagIdentifiers
		{
			get
			{
				return _tagIdentifiers;
			}
		}

		public int codeVersion
		{
			get
			{
				return _codeVersion;
			}
		}

		public bool isEqualVersion(int otherCodeVersion)
		{
			return _codeVersion == otherCodeVersion;
		}

		public bool isEqualVersion(AppsIdentifiersState otherState)
		{
			return _codeVersion == otherState._codeVersion;
		}

		/// <summary>
		/// Creates the folder first because the file goes inside it; returns the base SaveToFile
		/// result, which must be true before the controller adopts a download.
		/// </summary>
		public bool SaveToFile()
		{
			string pathId = UnityEngine.Application.persistentDataPath + "/" + nestedFolder;
			if (!Directory.Exists(pathId))
			{
				Directory.CreateDirectory(pathId);
			}
			return SaveToFile(localResource, true);
		}

		/// <summary>
		/// Clears first so repeated calls don't collide; Dictionary.Add throws on a duplicate or
		/// null tag, so every tag in the list must be set and unique.
		/// </summary>
		public void RefreshTags()
		{
			_tagIdentifiers.Clear();
			if (_identifiers == null)
				return;					
			for (int i = 0; i < _identifiers.Count; ++i)
			{
				_tagIdentifiers.Add(_identifiers[i].tag, _identifiers[i]);
			}
		}
	}

	[Serializable]
	public class AppIdentifierInfo : MgBaseJSONData<AppIdentifierInfo>
	{
		/// <summary>
		/// The Android value wins when it is non-empty, otherwise the generic one is used; bundleId
		/// does the same, and appId returns bundleId.
		/// </summary>
		public string shortBundleId
		{
			get
			{
				return !string.IsNullOrEmpty(_androidShortBundleId) ? _androidShortBundleId : _shortBundleId;
			}
		}
		public string bundleId
		{
			get
			{
				return !string.IsNullOrEmpty(_androidPackageName) ? _androidPackageName : _bundleId;
			}
		}
		public string appleId
		{
			get
			{
				return _appleId;
			}
		}
		public string appId
		{
			get
			{
				return bundleId;
			}
		}
		public string tag
		{
			get
			{
				return _tag;
			}
		}

		[SerializeField] string _tag;
		[SerializeField] private string _shortBundleId;
		[SerializeField] private string _androidShortBundleId;
		[SerializeField] private string _iosShortBundleId;
		[SerializeField] private string _bundleId;
		[SerializeField] private string _androidPackageName;
		[SerializeField] private string _iosBundleId;
		[SerializeField] private string _appleId;
	}
}
