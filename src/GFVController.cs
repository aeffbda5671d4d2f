using UnityEngine;

/// <summary>
/// Keeps the get-full-version view while it is shown.
/// </summary>
public class GFVController : GlobalSingletonBehaviour<GFVController> {
	GameObject _uiView;

	/// <summary>
	/// Drops the view and its mode from the UI state.
	/// </summary>
	public void RealaseUIView() {
		if (_uiView != null) {
			Destroy(_uiView);
		}
		_uiView = null;
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~AppSettings.instance.iap.getFullVersionViewMode;
	}
}
