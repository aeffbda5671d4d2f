using RENNOVIA.Services.CrossPromotion;

/// <summary>
/// Closes a promo banner: the banner hides itself back under the CrossManager (it stays loaded for
/// the next tap on its icon), then the view's mode is taken out as CloseUIView does.
/// </summary>
public class CloseUIViewBanner : CloseUIView {
	protected override void DoTouch() {
		PromoBannerBehaviour banner = UIView != null ? UIView.GetComponent<PromoBannerBehaviour>() : null;
		if (banner == null) {
			base.DoTouch();
			return;
		}
		banner.Hide();
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~UIViewMode;
		Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", UIViewMode);
	}
}
