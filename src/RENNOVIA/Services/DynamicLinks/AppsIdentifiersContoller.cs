/*
 * Singleton that knows which related apps are installed, opens them or their store pages, and logs
 * each attempt to Unity Analytics. DoAwake loads the identifier state, builds a per-tag cache of
 * installed flags and subscribes to remote settings updates. When an update announces a new
 * positive code version, a coroutine downloads the matching JSON, saves it and swaps it in, then
 * rebuilds the cache. IsInstalled and OpenApp prefer a tag's "-paid" variant over the plain tag.
 */
using System.Collections.Generic;
using Unity3dAzure.StorageServices;
using UnityEngine;
using UnityEngine.Analytics;
using MgCommonUtils = MageCommonTools.MgCommonTools;

namespace RENNOVIA.Services.DynamicLinks
{
	public class AppsIdentifiersContoller : GlobalSingletonBehaviour<AppsIdentifiersContoller>
	{
		public const string uaAppLinkEvent = "0-DynamicTag-OpenAppLink";
		/// <summary>
		/// Set in DoAwake and used to form the remote settings keys "&lt;prefix&gt;_codeVersion"
		/// and "&lt;prefix&gt;_storageKey".
		/// </summary>
		public string _playerPrefPrefix;

		private const string paidAppSufix = "-paid";

		private AppsIdentifiersState _state;
		private AppSettings.DynamicLinksSettings _dls;
		/// <summary>
		/// After UpdateAppLinks this is the state's own dictionary, not a copy, so RefreshTags on
		/// that state changes it as well.
		/// </summary>
		private Dictionary<string, AppIdentifierInfo> _tagAppsInfo = new Dictionary<string, AppIdentifierInfo>();
		/// <summary>
		/// Installed flags keyed by tag, filled by UpdateAppLinks and updated by IsInstalled,
		/// OpenApp and RefreshAppLinks; IsInstalled reports false for any tag missing here.
		/// </summary>
		private Dictionary<string, bool> _appLinksInDevice = new Dictionary<string, bool>();
		private RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

		private bool CheckAppLinkInDevice(string tag)
		{
			if (string.IsNullOrEmpty(tag))
				return false;
			AppIdentifierInfo info = null;
			return _tagAppsInfo.TryGetValue(tag, out info) && MgCommonUtils.IsAppInstalled(info.appId);
		}

		private void UpdateAppLinks()
		{
			// Writes the state into the app settings before anything else, even when it is null.
			_dls.appsIndetifersState = _state;
			_appLinksInDevice.Clear();
			if (_state == null)
				return;
			_tagAppsInfo = _state.tagIdentifiers;
			List<AppIdentifierInfo> list = _state.identifiers;
			string currentBundleId = AppSettings.instance.appInfo.shortBundleId;
			bool isCurrenAppTagEmpty = string.IsNullOrEmpty(AppSettings.instance.appInfo.appTag);
			string tag = null;
			string matchAppTag = null;
			if (list != null)
			{
				for (int i = 0; i < list.Count; ++i)
				{
					tag = list[i].tag;
					// Each tag is checked on the device once; a null tag makes ContainsKey throw.
					if (!_appLinksInDevice.ContainsKey(tag))
					{
						_appLinksInDevice.Add(tag, CheckAppLinkInDevice(tag));
					}
					// Only while the app has no tag: the first identifier whose short bundle ID
					// matches this app's supplies the tag, and later matches are ignored.
					if (isCurrenAppTagEmpty && matchAppTag == null && list[i].shortBundleId == currentBundleId)
					{
						matchAppTag = list[i].tag;
						AppSettings.instance.appInfo.UpdateAppTag(matchAppTag);
					}
				}
			}
		}

		/// <summary>
		/// "puzzle" and "puzzle-paid" both give the key "puzzle-paid", which is tried first. With
		/// forceCheck, the device is queried again for each form already in the cache and the cache
		/// is updated; a true paid result ends the search. Without it, only cached flags are read.
		/// Tags that were never cached give false either way, and a null tag throws at EndsWith.
		/// </summary>
		public bool IsInstalled(string tag, bool forceCheck = true)
		{
			if (_state == null)
				return false;
			string key = tag.EndsWith(paidAppSufix) ? tag : tag + paidAppSufix;
			bool result = false;
			if (forceCheck)
			{
				if (_appLinksInDevice.ContainsKey(key))
				{
					result = CheckAppLinkInDevice(key);
					_appLinksInDevice[key] = result;
					if (result)
						return result;						
				}
				if (key != tag && _appLinksInDevice.ContainsKey(tag))
				{
					result = CheckAppLinkInDevice(tag);
					_appLinksInDevice[tag] = result;
					return result;
				}
				return false;
			}
			if (_appLinksInDevice.TryGetValue(key, out result))
			{
				if (result)
					return true;
			}
			if (key != tag && _appLinksInDevice.TryGetValue(tag, out result))
			{
				return result;
			}
			return false;
		}

		/// <summary>
		/// Logs "request", then opens the installed paid variant (logged as "open" with app set to
		/// the paid key), else the installed plain app, else the plain app's store page (logged as
		/// "openStore", with its cached flag set to false); each of these returns true. A tag with
		/// no identifier info logs "requestFailed" and returns false.
		/// </summary>
		public bool OpenApp(string tag)
		{
			if (_state == null)
				return false;
			string key = tag.EndsWith(paidAppSufix) ? tag : tag + paidAppSufix;
			AppIdentifierInfo info = null;
			string appUri = null;
			Dictionary<string, object> eventParams = new Dictionary<string, object>
			{
				{ "action", "request" },
				{ "app", tag }, { "tag", tag }
			};
			Analytics.CustomEvent(uaAppLinkEvent, eventParams);
			if (_tagAppsInfo.TryGetValue(key, out info) && MgCommonUtils.IsAppInstalled(info.appId))
			{
				appUri = MgCommonUtils.GetAppLocalUri(info.appId);
				eventParams["action"] = "open";
				eventParams["app"] = key;
				Analytics.CustomEvent(uaAppLinkEvent, eventParams);
				SysUtilsProxy.OpenApp(appUri, false);
				return true;
			}
			if (_tagAppsInfo.TryGetValue(tag, out info))
			{
				if (MgCommonUtils.IsAppInstalled(info.appId))
				{
					appUri = MgCommonUtils.GetAppLocalUri(info.appId);
					eventParams["action"] = "open";
					Analytics.CustomEvent(uaAppLinkEvent, eventParams);
					SysUtilsProxy.OpenApp(appUri, false);
					return true;
				}
				eventParams["action"] = "openStore";
				Analytics.CustomEvent(uaAppLinkEvent, eventParams);
				MgCommonUtils.GetAppInStore(info.appId);
				if (_appLinksInDevice.ContainsKey(tag))
				{
					_appLinksInDevice[tag] = false;
				}
				return true;
			}
			eventParams["action"] = "requestFailed";
			Analytics.CustomEvent(uaAppLinkEvent, eventParams);
			return false;
		}

		public void RefreshAppLinks()
		{
			if (_appLinksInDevice == null)
				return;
			// Keys are copied first so that assigning values inside the loop doesn't break the
			// enumeration.
			foreach (string key in new List<string>(_appLinksInDevice.Keys))
			{
				_appLinksInDevice[key] = CheckAppLinkInDevice(key);
			}				
		}

		/// <summary>
		/// Runs on each remote settings update. A missing, zero or negative code version, or one
		/// equal to the current state's, starts no download.
		/// </summary>
		private void HandleRemoteUpdate()
		{
			int codeVersion = -1;
			string key = _playerPrefPrefix + "_codeVersion";
			if (RemoteSettings.HasKey(key))
			{
				codeVersion = RemoteSettings.GetInt(key);
			}
			if (codeVersion > 0)
			{
                if (_state != null && _state.isEqualVersion(codeVersion))
                    return;			
				StartCoroutine(AsyncRemoteUpdateAppLinks(codeVersion));				
			}
		}

		/// <summary>
		/// Fetches the JSON with an authorized GET for AppsIdentifiersState.remoteResource; the
		/// disposition header names the file "appsidentifiersstate-1.json" for revision 1.
		/// </summary>
		private System.Collections.IEnumerator AsyncRemoteUpdateAppLinks(int newCodeVersion)
		{
			string fileName = AppsIdentifiersState.assetName + ".json";
			string configResource = AppsIdentifiersState.remoteResource;
			// The access key comes with the remote settings that announce the update, so no build holds it.
			StorageServiceClient client = new StorageServiceClient(
				"promostorage",
				RemoteSettings.GetString(_playerPrefPrefix + "_storageKey", string.Empty));
			string url = UrlHelper.BuildQuery("https://promostorage.example/", string.Empty, configResource);
			int contentLength = 0;
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "json");
			headers.Add("x-ms-blob-content-disposition",
				string.Format("attachment; filename=\"{0}\"", fileName));
			StorageRequest request = Auth.CreateAuthorizedStorageRequest(client, Method.GET, configResource, null, headers, contentLength);
			yield return request.request.SendWebRequest();
			// The download is adopted only if it parses, carries exactly the announced code
			// version and is saved to disk; otherwise the current state stays. Tags are rebuilt
			// before UpdateAppLinks reads them.
			if (request.request.isDone && string.IsNullOrEmpty(request.request.error))
			{
				AppsIdentifiersState loadedState = AppsIdentifiersState.CreateFromString(request.request.downloadHandler.text);
				if (loadedState != null && loadedState.isEqualVersion(newCodeVersion) && loadedState.SaveToFile())
				{
					_state = loadedState;
					_state.RefreshTags();
					UpdateAppLinks();
				}
					
			}
			// Disposed on both the success and the error path.
			request.request.Dispose();
			yield break;
		}

		/// <summary>
		/// The state loads before UpdateAppLinks reads it, _dls is set before UpdateAppLinks writes
		/// into it, and the prefix exists before any update handler uses it. The delegate is stored
		/// so DoDestroy unsubscribes the same one.
		/// </summary>
		protected override void DoAwake()
		{
			_state = AppsIdentifiersState.CreateDefaultInstance();
			_dls = AppSettings.instance.dynamicLinks;
			_playerPrefPrefix = MgCommonUtils.GetTypeToPlayerPrefs<AppsIdentifiersState>();
			UpdateAppLinks();
			remoteUpdateHandler = new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
			RemoteSettings.Updated += remoteUpdateHandler;
		}

		protected override void DoDestroy()
		{
			if (remoteUpdateHandler != null)
				RemoteSettings.Updated -= remoteUpdateHandler;
		}
	}
}
