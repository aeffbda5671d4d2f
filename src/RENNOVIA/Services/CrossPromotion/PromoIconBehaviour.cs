using System.Collections;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// Trickier to deal than with banners, but a little simpler because it doesn't have to deal with touch triggers and other stuff such as disabling prefab when it's no longer needed (display lifetime) since it's an icon that gets activated just once at the beginning of the game and never again.
	/// It configures the icon button (OpenUIView trigger), adapts itself to its parent's location (just grabbing transform position and respecting z) and toggles display depending on it and other prefab settings.
	/// </summary>
	public class PromoIconBehaviour : CrossPromoPrefab {

		#region variables
		
		public bool isActive;					// to prevent unloading bundle prematurely
		private bool _markedAsUnused;			// to determine if bundle is unused and can be unloaded
		private string _appTag;					// to inform which app to run when hitting the button
		private MageAppUILang _language;		// for checking if UI language needs to be updated
		private GameObject _defaultBanner;		// if no banner has been loaded yet, the app needs to display a default banner to present itself for the promotion
		private PromoBannerBehaviour _banner;	// either the banner prefab or the default banner, depending on what's already loaded

		#endregion
		#region GETTERS & SETTERS

		// _data members
		public string appTag {
			get { return _appTag; }
		}

		public MageAppUILang language {
			get { return _language; }
		}

		public GameObject defaultBanner {
			get { return _defaultBanner; }
		}

		public PromoBannerBehaviour banner {
			get {
				// Only a banner that exists and is not resetting is returned.
				if(_banner == null || !_banner.isReady) {
					return null;
				}
				return _banner;
			}
		}

		public GameObject LoadedBanner {
			get {
				if(_banner == null || !_banner.isReady) {
					// Falls back to the default banner while none is loaded or ready.
					return _defaultBanner;
				}
				if(_defaultBanner != null) {
					// Once a real banner is ready the default is dropped and never returned again.
					_defaultBanner = null;
				}
				return banner.gameObject;
			}
		}

		#endregion
		#region API methods

		// initialization
		public void Init(string appTag, MageAppUILang lang) {
			// Only the first call with a non-empty tag is kept; later calls are ignored.
			if(!string.IsNullOrEmpty(_appTag)) {
				return;
			}
			
			_appTag = appTag;
			_language = lang;
		}

		public void AssignDefaultBanner(GameObject bannerObj) {
			_defaultBanner = bannerObj;
		}

		public void AssignLoadedBanner(PromoBannerBehaviour bannerCtrlComp) {
			_banner = bannerCtrlComp;
		}

		public void ShowBanner() {
			PromoBannerBehaviour currentBanner = LoadedBanner.GetComponentInChildren<PromoBannerBehaviour>();
			if(AppSettings.instance.promo.useDefaultUIContainerForBanner) {
				// With the default UI container disabled nothing is shown here.
				currentBanner.Show(GlobalSingletonBehaviour<AppState>.instance.uiContainer.transform);
			}
		}

		public void MarkAsUsed() {
			_markedAsUnused = false;
			// Cancels a pending unload; stopping by name only affects coroutines started by name,
			// as MarkAsUnused does.
			StopCoroutine("WaitToUnloadSinceUnused");
		}

		public void MarkAsUnused() {
			// Active icons are never scheduled, and a second call does not start a second
			// countdown.
			if(isActive || _markedAsUnused) {
				return;
			}
			_markedAsUnused = true;

			// start countdown
			StartCoroutine("WaitToUnloadSinceUnused");
		}

		// deletes all the loaded bundle's assets after some already used bundle gets disposed
		public void Unload() {
			// Once placed the icon stays active, so it never unloads itself.
			if(isActive) {
				return;
			}

			// The default banner's holder object is found by this name, so it depends on the app
			// tag and bundle name.
			string objName = "azure_bundle_downloader_" + appTag + "-" + CrossConstants.defaultBannerBundleName;
			GameObject defaultBannerParent = GameObject.Find(objName);
			if(defaultBannerParent != null) {
				Destroy(defaultBannerParent);
			}
			if(banner != null) {
				Destroy(banner.gameObject);
			}
			Destroy(gameObject);
		}

		#endregion

		#region INTERNAL EVENTS

		// can't remove prefabs while they're initializing (the component needs to finish everything including bounds calculations before it can be removed), so delay until some time has passed and then unload, unless in the meantime the icon prefab gets reused (marked as used)
		private IEnumerator WaitToUnloadSinceUnused() {
			yield return new WaitForSeconds(CrossConstants.unloadUnusedPromoDelay);
			// Unload checks isActive again, so an icon placed during the wait is kept.
			Unload();
		}
		
		// locks any loaded bundle when an icon gets placed in the scene, so it can't get unloaded by mistake
		private void OnUpdatePlacementEvent() {
			// Set on any placement, which permanently blocks unloading for this icon.
			isActive = true;
		}

		#endregion

		#region SPECIFIC methods

		// getting graphics references
		private void Awake() {
			BoxCollider[] existingColliders = gameObject.GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider collider in existingColliders) {
				// Removes old colliders; Destroy is deferred to frame end, so they still exist
				// during this Awake.
				Destroy(collider);
			}
			
			// disable child for adding box collider, recalculating bounds and then reenabling
			Transform child = gameObject.transform.GetChild(0);
			child.localScale = Vector3.one;
			child.localPosition = Vector3.zero;
			child.localRotation = Quaternion.identity;
			child.gameObject.SetActive(false);
				// Added while the child is inactive, before the parent scale is applied, so the
				// measured bounds stay in the child's own space.
				child.gameObject.AddComponent<BoxCollider>(); // box collider gotta be applied after keeping the parent's scale, so the actual bounds can be measured.
				OpenUIViewPromo openUIView = child.gameObject.GetComponent<OpenUIViewPromo>();
				if(openUIView == null) {
					openUIView = child.gameObject.AddComponent<OpenUIViewPromo>();
					openUIView.widgetSettings = new ButtonWidget.ButtonWidgetSettings();
					openUIView.widgetSettings.touchEffect = new TouchEffectParameters();
					openUIView.enabled = true;
				}

				// bugfix: sometimes it allows autoBinding and sometimes it doesn't, so this should be explicit
				openUIView.autoBindUIContainer = AppSettings.instance.promo.useDefaultUIContainerForBanner;
				openUIView.modeUIView = AppSettings.instance.promo.bannerUiViewMode;
			child.gameObject.SetActive(true);
		}

		// initializing component with before-prefab-scaling adjustments
		protected override void PreStart() {
			AppSettings.PromoSettings.PromoPrefabSettings promoCfg = AppSettings.instance.promo.defaultIconSettings;
			animationController.Configure(promoCfg.animation.autoIntro, promoCfg.animation.autoBackground, promoCfg.animation.minDelay, promoCfg.animation.maxDelay);
			placementController.SetDefaultValues(promoCfg.scaling);
			placementController.UpdatePlacementEvent += OnUpdatePlacementEvent;

			SetTouchComponent(gameObject.GetComponentInChildren<OpenUIViewPromo>());
			touchEffectController.SetTouchParameters(promoCfg.button.touchEffect);
			if(promoCfg.button.overwriteParentalGateBehaviour) {
				touchEffectController.OverwriteDefaultPGBehaviour(promoCfg.button.enableParentalGate);
			} else {
				EnableDefaultParentalGateBehaviour();
			}
		}

		// placing box collider after bounds have been calculated in animation controller
		protected override void PostStart() {
			Bounds prefabBounds = placementController.prefabBounds;
			// Takes the first collider found among the children, expected to be the one added in
			// Awake.
			BoxCollider col = gameObject.GetComponentInChildren<BoxCollider>();

			// after measuring bounds, need to invert points so the touch detector can also touch on absolute coordinates
			prefabBounds.center = transform.InverseTransformPoint(prefabBounds.center);

			col.size = prefabBounds.size;
			col.center = prefabBounds.center;
		}

		protected override void EnableDefaultParentalGateBehaviour() {
			touchEffectController.OverwriteDefaultPGBehaviour(false);
		}

		protected override void DoDestroy() {
			if(placementController != null) {
				placementController.UpdatePlacementEvent -= OnUpdatePlacementEvent;
			}
		}

		#endregion
	}
}
