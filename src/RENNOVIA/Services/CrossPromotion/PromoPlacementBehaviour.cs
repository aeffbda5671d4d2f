using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// Puts a promo prefab in place: on its parent's spot at its own depth, scaled to fit a target size
	/// (or to a fixed scale), then kept within the target camera's view. Every placement raises
	/// UpdatePlacementEvent.
	/// </summary>
	public class PromoPlacementBehaviour {

		public delegate void UpdatePlacementEventHandler();
		public event UpdatePlacementEventHandler UpdatePlacementEvent;

		private Transform _tr;
		private Camera _targetCamera;
		private PromoPrefabScalingSettings _defaultValues;
		private Bounds _prefabBounds;
		private Vector3 _localCenter;	// bounds centre in the prefab's own space
		private Vector3 _unscaledSize;	// bounds size at scale one

		public PromoPlacementBehaviour(Transform tr) {
			_tr = tr;
		}

		// the main camera unless one was given
		public Camera targetCamera {
			get {
				if(_targetCamera == null) {
					_targetCamera = Camera.main;
				}
				return _targetCamera;
			}
			set { _targetCamera = value; }
		}

		// world bounds as measured by the animation controller
		public Bounds prefabBounds { get { return _prefabBounds; } }

		// a copy, so callers may change it for one placement
		public PromoPrefabScalingSettings GetDefaultValues() {
			return new PromoPrefabScalingSettings(_defaultValues);
		}

		public void SetDefaultValues(PromoPrefabScalingSettings settings) {
			_defaultValues = new PromoPrefabScalingSettings(settings);
		}

		// banners and icons are measured alike
		public void UpdateBounds(Bounds bounds, bool isBanner) {
			_prefabBounds = bounds;
			_localCenter = _tr.InverseTransformPoint(bounds.center);
			Vector3 scale = _tr.lossyScale;
			_unscaledSize = new Vector3(Div(bounds.size.x, scale.x), Div(bounds.size.y, scale.y), Div(bounds.size.z, scale.z));
		}

		public void PlacePrefab(Transform parent, PromoPrefabScalingSettings settings = null) {
			PromoPrefabScalingSettings cfg = settings ?? _defaultValues;
			_tr.SetParent(parent, false);
			_tr.localRotation = Quaternion.identity;
			_tr.localPosition = new Vector3(0, 0, _tr.localPosition.z);

			if(cfg.scaleToGivenSize && _unscaledSize.x > 0 && _unscaledSize.y > 0) {
				// for example a 2 x 1 prefab fitted into 1 x 1 gets scale 0.5, unless maxScale is lower
				float fit = Mathf.Min(cfg.targetSize.x / _unscaledSize.x, cfg.targetSize.y / _unscaledSize.y);
				SetWorldScale(new Vector3(Mathf.Min(fit, cfg.maxScale.x), Mathf.Min(fit, cfg.maxScale.y), Mathf.Min(fit, cfg.maxScale.z)));
			} else if(cfg.targetScaleIsLocal) {
				_tr.localScale = cfg.targetScale;
			} else {
				SetWorldScale(cfg.targetScale);
			}

			if(targetCamera != null && cfg.limitToScreenSize) {
				LimitToView();
			}
			if(targetCamera != null && cfg.avoidGoingOffScreen) {
				KeepInView();
			}

			if(UpdatePlacementEvent != null) {
				UpdatePlacementEvent();
			}
		}

		private Vector2 viewSize {
			get { return new Vector2(2 * targetCamera.orthographicSize * targetCamera.aspect, 2 * targetCamera.orthographicSize); }
		}

		private Vector3 worldSize {
			get { return Vector3.Scale(_unscaledSize, _tr.lossyScale); }
		}

		private void SetWorldScale(Vector3 scale) {
			Vector3 parentScale = _tr.parent != null ? _tr.parent.lossyScale : Vector3.one;
			_tr.localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
		}

		// shrinks a prefab bigger than the view until it fits
		private void LimitToView() {
			Vector3 size = worldSize;
			float fit = Mathf.Min(size.x > 0 ? viewSize.x / size.x : 1, size.y > 0 ? viewSize.y / size.y : 1);
			if(fit < 1) {
				_tr.localScale = _tr.localScale * fit;
			}
		}

		// moves a prefab that sticks out of the view back in, edge by edge
		private void KeepInView() {
			Vector3 center = _tr.TransformPoint(_localCenter);
			Vector3 half = worldSize / 2;
			Vector3 view = targetCamera.transform.position;
			Vector2 viewHalf = viewSize / 2;
			float dx = Shift(center.x - half.x, center.x + half.x, view.x - viewHalf.x, view.x + viewHalf.x);
			float dy = Shift(center.y - half.y, center.y + half.y, view.y - viewHalf.y, view.y + viewHalf.y);
			_tr.position = _tr.position + new Vector3(dx, dy, 0);
		}

		private static float Shift(float min, float max, float viewMin, float viewMax) {
			if(min < viewMin) {
				return viewMin - min;
			}
			return max > viewMax ? viewMax - max : 0;
		}

		private static float Div(float a, float b) {
			return b == 0 ? 0 : a / b;
		}
	}
}
