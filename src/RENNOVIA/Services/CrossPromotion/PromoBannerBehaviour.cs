using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// Maybe quite the worst behaviour of them all because it was built by multiple people and went through multiple changes after its v2.0
	/// It configures the banner button and interacts with the CrossManager component that holds it, and it also needs to deal with the app's containers and multiple 2D and 3D scenes.
	/// A banner prefab is structured as a child with its animator being the whole thing, and children with its graphics and other content to be activated or deactivated when needed. While the graphics can be disabled at start, the container's game object itself needs to be active and have its animation stopped, so it can reset itself properly as soon as anything.
	/// Also, banner prefabs must have an attached UI View which they reference in order to open it after hitting the banner button, so an app can receive all the needed information about where the banner is being hit.
	/// </summary>
	public class PromoBannerBehaviour : CrossPromoPrefab {

		#region variables

		public string appTag;				// to inform which app to run when tapping the banner button

		// internal use
		private OpenAppLinkButton _buttonComp;
		protected GameObject _lockerObj;
		private Transform _child;			// target for child scaling

		#endregion
		#region SPECIFIC methods
		
		// similar to AdaptToScreenSize behaviour, but this one allows only a single container for holding the banner
		public void AdaptToScreenSize() {
			// new version: just gotta get camera so it can adapt to screen scaling
			Vector2 boundsMilimeters = new Vector2(((placementController.targetCamera.orthographicSize * placementController.targetCamera.aspect) * 2) + 50, (placementController.targetCamera.orthographicSize * 2) + 50);
			// Converting visible area's borders since it was using pixels before and there were conditionals and now units in pixels, and now it needs to be unit by unit so it matches transform.position
			Vector2 newPos = new Vector2(placementController.targetCamera.transform.position.x,  placementController.targetCamera.transform.position.y);
			// Centres the locker on the camera while keeping its own depth.
			_lockerObj.transform.position = new Vector3(newPos.x, newPos.y, _lockerObj.transform.position.z);
			Vector3 currentSize = CrossUtils.GetRendSize(_lockerObj);
			// scaling was a little mispositioned due to conversion operation, so needed to modify x and y this way
			if(currentSize.x > 0 && currentSize.y > 0) {
				// Scales each axis by target over current rendered size; skipped on zero size to
				// avoid dividing by zero.
				_lockerObj.transform.localScale = new Vector3(boundsMilimeters.x / currentSize.x, boundsMilimeters.y / currentSize.y, 1);
			}
		}

		public void Show(Transform parent) {
			// The child is inactive between Hide and Show, so it is turned on before placing and
			// running.
			_child.gameObject.SetActive(true);
			placementController.PlacePrefab(parent);
			animationController.Run();
		}

		// simply run the reset method once receiving a back button, so it loops without triggering the intro animation and whatever else works for ending it
		public void Hide() {
			// need to put the fucker back node to uiContainer or... face it: it dies when the view's get closed
			PromoPrefabScalingSettings scalingCfg = placementController.GetDefaultValues();
			scalingCfg.scaleToGivenSize = false;
			scalingCfg.targetScaleIsLocal = true;
			scalingCfg.targetScale = Vector3.one;
			scalingCfg.avoidGoingOffScreen = false;
			scalingCfg.limitToScreenSize = false;
			CrossManager mgCross = FindObjectOfType<CrossManager>();
			// Reparents under the CrossManager so the banner survives the UI view being closed;
			// one must exist in the scene.
			placementController.PlacePrefab(mgCross.transform, scalingCfg);

			// just to ensure it always resets to its proper place at start
			_lockerObj.transform.localPosition = new Vector3(0, 0, _lockerObj.transform.localPosition.z);
			// The child is only disabled after the reset has sampled the animation back to its
			// start.
			animationController.Reset(DisableChild);
		}

		private void DisableChild() {
			_child.gameObject.SetActive(false);
		}

		#endregion
		#region internal utilities

		// getting UI object references
		private void Awake() {
			isIcon = false;
			// The first child holds the banner graphics and is forced to an identity transform.
			_child = gameObject.transform.GetChild(0);

			// do the locking
			_child.localScale = Vector3.one;
			_child.localPosition = Vector3.zero;
			_child.localRotation = Quaternion.identity;
			// Components are added while the child is inactive and it is enabled again at the end
			// of Awake.
			_child.gameObject.SetActive(false);

			GameObject backButtonObj = gameObject.FindChild("close_banner");	// since the CloseUIView and other components at this stage are prefab-scoped (siblings not assigned so intellisense still thought it was attached to "this"), I need to assign references manually in the Unity editor
			CloseUIViewBanner closeUIView = backButtonObj.AddComponent<CloseUIViewBanner>();	// keep close ui container process so scenes don't get loaded unnecessarily and frozen scene gets opened with interactuable objects
			if(closeUIView != null) {
				closeUIView.widgetSettings = new ButtonWidget.ButtonWidgetSettings();
				closeUIView.widgetSettings.touchEffect = new TouchEffectParameters();
				closeUIView.enabled = true;
				closeUIView.isHookEsc = true;
				closeUIView.UIView = gameObject;
				closeUIView.UIViewMode = AppSettings.instance.promo.bannerUiViewMode;
				GameObject cancelButtonObj = gameObject.FindChild(CrossConstants.cancelButtonPrefabName);
				closeUIView.widgetSettings.widget = cancelButtonObj;
			}

			GameObject openAppLinkButtonObj = gameObject.FindChild(CrossConstants.bannerOpenAppLinkName);
			OpenAppLinkButton openAppLinkButton = openAppLinkButtonObj.AddComponent<OpenAppLinkButton>();
			if(openAppLinkButton != null) {
				// bug fix after changes in hook of generic buttons
				openAppLinkButton.widgetSettings = new ButtonWidget.ButtonWidgetSettings();
				openAppLinkButton.widgetSettings.touchEffect = new TouchEffectParameters();
				openAppLinkButton.widgetSettings.parentalGate = false;

				openAppLinkButton.enabled = true;
				// appTag must already be set when Awake runs, since its value is copied here once.
				openAppLinkButton.appKey = appTag;
				openAppLinkButton.addListenerRefreshAppLink = false;
			}

			// activate the object again for extra graphic configuration
			_child.gameObject.SetActive(true);
		}

		#endregion

		#region API event handling methods

		// initialization external calls
		protected override void PreStart() {
			// Set before placementController is first used, so placement works on this transform.
			_tr = transform;
			AppSettings.PromoSettings.PromoPrefabSettings promoCfg = AppSettings.instance.promo.defaultBannerSettings;
			animationController.Configure(promoCfg.animation.autoIntro, promoCfg.animation.autoBackground, promoCfg.animation.minDelay, promoCfg.animation.maxDelay);
			placementController.SetDefaultValues(promoCfg.scaling);
			// Every placement update re-fits the locker to the camera.
			placementController.UpdatePlacementEvent += AdaptToScreenSize;

			_buttonComp = gameObject.GetComponentInChildren<OpenAppLinkButton>();
			SetTouchComponent(_buttonComp);
			touchEffectController.SetTouchParameters(promoCfg.button.touchEffect);
			if(promoCfg.button.overwriteParentalGateBehaviour) {
				touchEffectController.OverwriteDefaultPGBehaviour(promoCfg.button.enableParentalGate);
			} else {
				EnableDefaultParentalGateBehaviour();
			}
		}

		// after calculating prefab's bounds
		protected override void PostStart() {
			// display a block for screens that don't scale proportionally
			CloseUIView closeView = gameObject.GetComponentInChildren<CloseUIView>();
			// The locker is created here, after bounds are known; AdaptToScreenSize and Hide need
			// it and fail if called earlier.
			_lockerObj = Instantiate(CrossBundlesLoader._bannerLockScreen, closeView.transform);

			// do the locking
			_lockerObj.transform.localScale = Vector3.one;
			_lockerObj.transform.localPosition = Vector3.zero;
			_lockerObj.transform.localRotation = Quaternion.identity;
			// The collider goes on the locker's parent, sized to the locker's rendered size so
			// taps behind the banner are caught.
			BoxCollider boxCol = _lockerObj.transform.parent.gameObject.AddComponent<BoxCollider>();
			Vector3 rendSize = CrossUtils.GetRendSize(_lockerObj, false);
			boxCol.size = new Vector3(rendSize.x, rendSize.y, 1);

			// deactivate after event has launched and before rendering
			_child.gameObject.SetActive(false);
		}

		// event from parent class
		protected override void EnableDefaultParentalGateBehaviour() {
			if(_buttonComp != null) {
				_buttonComp.ovewriteParentalGateBehaviour = false;
			}
		}
		
		// event from parent class
		protected override void DisableDefaultParentalGateBehaviour() {
			if(_buttonComp != null) {
				_buttonComp.ovewriteParentalGateBehaviour = true;
			}
		}

		protected override void DoDestroy() {
			if(placementController != null) {
				placementController.UpdatePlacementEvent -= AdaptToScreenSize;
			}
		}

		#endregion
	}
}
