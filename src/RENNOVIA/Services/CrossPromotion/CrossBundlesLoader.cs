using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// Loads a language's promo icons through RuntimeBundleManager: for each sister app, in the
	/// cross-promo state's order, the bundle "prefab-&lt;tag&gt;-ico-&lt;lang&gt;" gives the icon, which
	/// gets the default banner, then the bundle "prefab-&lt;tag&gt;-banner-&lt;lang&gt;" gives the banner that
	/// replaces it. Lives on the CrossManager's object, under which icons and banners wait.
	/// </summary>
	public class CrossBundlesLoader : MonoBehaviour
	{
		public delegate void DownloadedIconEventHandler(PromoIconBehaviour icon);
		public event DownloadedIconEventHandler DownloadedIconEvent;

		/// <summary>
		/// The backdrop every banner puts behind itself (AdditionalBannerSettings.LockScreenPrefab).
		/// </summary>
		public static GameObject _bannerLockScreen;

		private const string _bundleExtension = ".unity3d";

		private class PromoRequest
		{
			public string appTag;
			public MageAppUILang lang;
			public bool isIcon;
		}

		private GameObject _cancelButton;
		private GameObject _defaultBanner;
		// bundles asked for, by bundle file name
		private readonly Dictionary<string, PromoRequest> _requests = new Dictionary<string, PromoRequest>();
		// bundles received, by bundle file name: the manager does not hand a bundle out twice
		private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
		// icons built, by object name, waiting for their banners
		private readonly Dictionary<string, PromoIconBehaviour> _icons = new Dictionary<string, PromoIconBehaviour>();

		/// <summary>
		/// Loads the icons of the first count apps listed for the language, once the cross-promo data
		/// has had its chance to arrive.
		/// </summary>
		public void RunDownloader(MageAppUILang lang, int count)
		{
			StartCoroutine(DownloadWhenInitialized(lang, count));
		}

		/// <summary>
		/// Forgets the language's requests and icons, so bundles arriving for it are ignored.
		/// </summary>
		public void ClearLangData(MageAppUILang lang)
		{
			foreach (var pair in _requests.Where(r => r.Value.lang == lang).ToList())
			{
				_requests.Remove(pair.Key);
				_icons.Remove(StringUtility.GetIconObjName(pair.Value.appTag, lang));
			}
		}

		private static string BundleName(string objName)
		{
			// For example "abc-ico-en" is in the bundle "prefab-abc-ico-en".
			return CrossConstants.defaultPrefabBundleName + "-" + objName;
		}

		private IEnumerator DownloadWhenInitialized(MageAppUILang lang, int count)
		{
			// The app list of a language is read once, so a new state must not be missed.
			while (!GlobalSingletonBehaviour<CrossManager>.instance.initialized)
			{
				yield return null;
			}

			if (AppSettings.instance.cp.disable)
			{
				yield break;
			}

			foreach (AppBundleInfo app in CrossPromoStateController.instance.GetAppList(lang).Take(count))
			{
				Request(BundleName(StringUtility.GetIconObjName(app.appTag, lang)), new PromoRequest { appTag = app.appTag, lang = lang, isIcon = true });
			}
		}

		private void Request(string bundleName, PromoRequest request)
		{
			string fileName = bundleName + _bundleExtension;
			_requests[fileName] = request;
			AssetBundle bundle;
			if (_bundles.TryGetValue(fileName, out bundle))
			{
				OnBundleReady(fileName, bundle);
			}
			else
			{
				RuntimeBundleManager.GetInstance().GetAssetBundleAsync(bundleName);
			}
		}

		private void OnDownloadCompleted(RemoteAssets.BundleDownloadEventArgs args)
		{
			if (_requests.ContainsKey(args.BundleName))
			{
				_bundles[args.BundleName] = args.Bundle;
				OnBundleReady(args.BundleName, args.Bundle);
			}
		}

		private void OnDownloadFailed(RemoteAssets.BundleDownloadEventArgs args)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("CrossBundlesLoader: " + args.BundleName + " failed (" + args.Message + "), its loader tries again later. At " + Time.time);
			}
		}

		private void OnBundleReady(string fileName, AssetBundle bundle)
		{
			PromoRequest request = _requests[fileName];
			_requests.Remove(fileName);
			if (request.isIcon)
			{
				BuildIcon(request, bundle);
			}
			else
			{
				BuildBanner(request, bundle);
			}
		}

		private GameObject LoadPrefab(AssetBundle bundle, string objName)
		{
			GameObject prefab = bundle != null ? bundle.LoadAsset<GameObject>(objName) : null;
			if (prefab == null && Debug.isDebugBuild)
			{
				Debug.LogWarning(string.Format(CrossConstants.noPrefabError, objName, bundle != null ? bundle.name : "null"));
			}
			return prefab;
		}

		private void BuildIcon(PromoRequest request, AssetBundle bundle)
		{
			string objName = StringUtility.GetIconObjName(request.appTag, request.lang);
			GameObject prefab = LoadPrefab(bundle, objName);
			if (prefab == null)
			{
				return;
			}

			GameObject iconObj = Instantiate(prefab, transform);
			iconObj.name = objName;
			PromoIconBehaviour icon = iconObj.GetComponent<PromoIconBehaviour>();
			icon.Init(request.appTag, request.lang);
			_icons[objName] = icon;

			string bannerName = BundleName(StringUtility.GetBannerObjName(request.appTag, request.lang));
			Request(bannerName, new PromoRequest { appTag = request.appTag, lang = request.lang, isIcon = false });

			// While the banner is still on its way, the default banner stands in, held by the banner's
			// loader object: it goes with the loader once the download ends, or with the icon's Unload.
			GameObject loader = GameObject.Find(StringUtility.GetBundleLoaderName(bannerName));
			if (_requests.ContainsKey(bannerName + _bundleExtension) && loader != null && _defaultBanner != null)
			{
				icon.AssignDefaultBanner(Instantiate(_defaultBanner, loader.transform));
			}

			if (DownloadedIconEvent != null)
			{
				DownloadedIconEvent(icon);
			}
		}

		private void BuildBanner(PromoRequest request, AssetBundle bundle)
		{
			string objName = StringUtility.GetBannerObjName(request.appTag, request.lang);
			PromoIconBehaviour icon;
			GameObject prefab = LoadPrefab(bundle, objName);
			PromoBannerBehaviour template = prefab != null ? prefab.GetComponent<PromoBannerBehaviour>() : null;
			if (template == null || !_icons.TryGetValue(StringUtility.GetIconObjName(request.appTag, request.lang), out icon) || icon == null)
			{
				return;
			}

			// The banner hands its tag to its open button when it wakes up, so the tag goes on the
			// loaded asset before the copy is made.
			template.appTag = request.appTag;
			GameObject bannerObj = Instantiate(prefab, transform);
			bannerObj.name = objName;

			CloseUIViewBanner closeView = bannerObj.GetComponentInChildren<CloseUIViewBanner>();
			if (closeView != null && _cancelButton != null && bannerObj.FindChild(CrossConstants.cancelButtonPrefabName) == null)
			{
				GameObject cancel = Instantiate(_cancelButton, closeView.transform);
				cancel.name = CrossConstants.cancelButtonPrefabName;
				closeView.widgetSettings.widget = cancel;
			}

			icon.AssignLoadedBanner(bannerObj.GetComponent<PromoBannerBehaviour>());
		}

		private void Awake()
		{
			AdditionalBannerSettings settings = Resources.Load<AdditionalBannerSettings>(CrossConstants.additionalBannerComponentsPath);
			if (settings != null)
			{
				_bannerLockScreen = settings.LockScreenPrefab;
				_cancelButton = settings.CustomCancelButton != null ? settings.CustomCancelButton : settings.DefaultCancelButton;
			}
			if (_cancelButton == null && Debug.isDebugBuild)
			{
				Debug.LogError(CrossConstants.noDefaultCancelButtongSetError);
			}
			_defaultBanner = Resources.Load<GameObject>(CrossConstants.crossDefaultBannerPath);

			RuntimeBundleManager.GetInstance().DownloadCompleted += OnDownloadCompleted;
			RuntimeBundleManager.GetInstance().DownloadFailed += OnDownloadFailed;
		}

		private void OnDestroy()
		{
			RuntimeBundleManager.GetInstance().DownloadCompleted -= OnDownloadCompleted;
			RuntimeBundleManager.GetInstance().DownloadFailed -= OnDownloadFailed;
		}
	}
}
