using RemoteAssets.CrossManagement.Utils;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;

/// <summary>
/// Opens the sister app of appKey, or its store page (AppsIdentifiersContoller.OpenApp). The gate
/// comes first only when the owner overwrote the default behaviour and asked for it; on the
/// default banner the tap goes to its DefaultBannerButtonBehaviour, which knows the banner's app.
/// </summary>
public class OpenAppLinkButton : ButtonWidget {
	public string appKey;
	/// <summary>
	/// Back from the background (the store, the sister app), the installed states are asked again.
	/// </summary>
	public bool addListenerRefreshAppLink = true;
	public bool ovewriteParentalGateBehaviour;

	protected override void DoTouch() {
		DefaultBannerButtonBehaviour defaultButton = GetComponent<DefaultBannerButtonBehaviour>();
		if (defaultButton != null) {
			defaultButton.OnTouch();
		} else if (ovewriteParentalGateBehaviour && widgetSettings.parentalGate) {
			GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView((MonoBehaviour p) => OpenApp());
		} else {
			OpenApp();
		}
	}

	void OpenApp() {
		GlobalSingletonBehaviour<AppsIdentifiersContoller>.instance.OpenApp(appKey);
	}

	void OnApplicationPause(bool paused) {
		if (!paused && addListenerRefreshAppLink && AppSettings.instance.refreshAppLinksWhenOnPause) {
			GlobalSingletonBehaviour<AppsIdentifiersContoller>.instance.RefreshAppLinks();
		}
	}
}
