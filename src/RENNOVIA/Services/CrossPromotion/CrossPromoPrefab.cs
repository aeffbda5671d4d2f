using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// Code to be attached to a prefab containing a cross promotion.
	/// A promotion can be a banner (it covers most of the screen while the app is paused and shows other game) or an icon (a small button placed next to an original game's button and linked to another related game). Depending on that, the behaviour differs slightly, but most of it is equal.
	/// All prefabs must have the same structure: a main container with several GameObjects inside, public labels, logo and the rest of the cross promotion's graphics (useful for dynamically changing the app's language, images and other things without affecting other prefabs); and a bounding box (any 3D object shape for determining the physical prefab's position and size).
	/// Also, every cross promo prefab must have an animator with a clip called "intro", an instant animation that puts the prefab in place.
	/// They can all have another animation clip called "background" for repeating background animations when the prefab is being shown, but optional.
	/// </summary>
	public class CrossPromoPrefab : MonoBehaviour {

		#region variables

		// internal use
		private PromoAnimationBehaviour _animationController;
		/// <summary>
		/// Set only by subclasses in PreStart; while null, placementController falls back to this
		/// component's own transform.
		/// </summary>
		protected Transform _tr;
		private bool _isReady = true;

		// external components
		private PromoPlacementBehaviour _placementController;
		private PromoTouchBehaviour _touchEffectController;


		// whether this prefab is a banner or an icon
		protected bool isIcon = true;

		#endregion
		#region GETTERS & SETTERS

		// determines if prefab in place and ready to be used
		public bool isReady { get { return animationController.isReady; } }

		// external components
		public PromoAnimationBehaviour animationController {
			// Looked up on first use and added if missing, so callers never get null; isReady
			// depends on this.
			get {
				if(_animationController == null) {
					_animationController = gameObject.GetComponent<PromoAnimationBehaviour>();
					if(_animationController == null) {
						_animationController = gameObject.AddComponent<PromoAnimationBehaviour>();
					}
				}
				return _animationController;
			}
		}

		public PromoPlacementBehaviour placementController {
			get {
				if(_placementController == null) {
					// Created once and kept, so a _tr assigned later in PreStart has no effect if
					// the controller was already built.
					_placementController = new PromoPlacementBehaviour(_tr != null ? _tr : transform);
				}
				return _placementController;
			}
		}

		public PromoTouchBehaviour touchEffectController {
			get {
				if(_touchEffectController == null) {
					// Fallback with no button: touch parameter reads return fresh defaults and
					// writes are ignored until SetTouchComponent replaces it.
					_touchEffectController = new PromoTouchBehaviour(null);
				}
				return _touchEffectController;
			}
		}


		#endregion
		#region API methods

		// a reset does a much shorter version of the nomral cronfiguration process than if starting from scratch, since it assumes that the Animation component already has the prefab's bounds, and simply puts it back in place
		public void ResetPrefab(Transform containerTr) {
			// Same settings as the banner's Hide: no fitting, scaling or screen clamping, just
			// local scale one under the given container.
			PromoPrefabScalingSettings scalingCfg = placementController.GetDefaultValues();
			scalingCfg.scaleToGivenSize = false;
			scalingCfg.targetScaleIsLocal = true;
			scalingCfg.targetScale = Vector3.one;
			scalingCfg.avoidGoingOffScreen = false;
			scalingCfg.limitToScreenSize = false;
			placementController.PlacePrefab(containerTr, scalingCfg);
			// Restarts the animation from its intro after placing, so the next Run plays the intro
			// again.
			animationController.Reset();
		}

		protected void SetTouchComponent(ButtonWidget touchComp) {
			// Replaces any previous controller; handlers are attached only to this new one, and
			// OnDestroy detaches them from it.
			_touchEffectController = new PromoTouchBehaviour(touchComp);
			_touchEffectController.EnableDefaultPGEvent += EnableDefaultParentalGateBehaviour;
			_touchEffectController.DisableDefaultPGEvent += DisableDefaultParentalGateBehaviour;
		}

		private void ContinueConfiguration(Bounds calculatedBounds) {
			// Banners pass true here, icons false, since isIcon is cleared only in the banner's
			// Awake.
			placementController.UpdateBounds(calculatedBounds, !isIcon);
			// Runs only after the animation controller has measured the bounds, so subclasses can
			// size colliders from prefabBounds.
			PostStart();
		}

		// overridable methods
		protected virtual void PostStart() {}

		protected virtual void PreStart() {}
		
		protected virtual void EnableDefaultParentalGateBehaviour() {}
		
		protected virtual void DisableDefaultParentalGateBehaviour() {}

		protected virtual void DoDestroy() {}

		#endregion
		#region EXTERNAL EVENTS

		// before the second frame is shown (default), gather necessary playback and positioning information
		private void Start() {
			// intro stuff before initializing
			PreStart();

			// if there's no reapply shaders behaviour initialized, initialize one in this prefab's object
			if(gameObject.GetComponent<RemoteAssets.Utils.ReApplyShadersBehaviour>() == null) {
				(gameObject).AddComponent<RemoteAssets.Utils.ReApplyShadersBehaviour>();
			}

			// start initializing the utils and get the prefab's bounding box
			animationController.InitAndGetPrefabBounds(ContinueConfiguration);
		}

		/// <summary>
		/// Only the controller made by SetTouchComponent has handlers; the fallback one has none,
		/// so unsubscribing it is harmless.
		/// </summary>
		private void OnDestroy() {
			// event
			if(_touchEffectController != null) {
				_touchEffectController.EnableDefaultPGEvent -= EnableDefaultParentalGateBehaviour;
				_touchEffectController.DisableDefaultPGEvent -= DisableDefaultParentalGateBehaviour;
			}

			// destroy
			DoDestroy();
		}

		#endregion
	}
}
