using RemoteAssets.CrossManagement.Utils;
using RENNOVIA.Services.CrossPromotion;

/// <summary>
/// The button of a promo icon: opens the icon's banner as a UI view, the loaded one when it is
/// ready, else the default banner, which is told the icon's app.
/// </summary>
public class OpenUIViewPromo : OpenUIView {
	protected override void DoTouch() {
		PromoIconBehaviour icon = GetComponentInParent<PromoIconBehaviour>();
		UIView = icon != null ? icon.LoadedBanner : null;
		if (UIView == null) {
			return;
		}
		DefaultBannerButtonBehaviour.appTag = icon.appTag;
		base.DoTouch();
		icon.ShowBanner();
	}
}
