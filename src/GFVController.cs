/// <summary>
/// The get-full-version view's side of the UI state.
/// </summary>
public class GFVController : GlobalSingletonBehaviour<GFVController> {
	/// <summary>
	/// Drops the view's mode from the UI state.
	/// </summary>
	public void RealaseUIView() {
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~AppSettings.instance.iap.getFullVersionViewMode;
	}
}
