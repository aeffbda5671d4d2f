using UnityEngine;

/// <summary>
/// Shows its UIView: tells the UI it is about to open (MageAppUIViewEvent.BeforeCreateUIView),
/// moves it under AppState.uiContainer when asked, turns it on and adds its mode to
/// AppState.uiViewMode. Only one view is open at a time.
/// </summary>
public class OpenUIView : ButtonWidget {
	public MageAppUIViewMode modeUIView;
	public bool autoBindUIContainer = true;
	public GameObject UIView;

	protected override bool DoBreakTouch() {
		return base.DoBreakTouch() || GlobalSingletonBehaviour<AppState>.instance.isShowUIView;
	}

	protected override void DoTouch() {
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.BeforeCreateUIView", modeUIView);
		if (UIView == null) {
			return;
		}
		if (autoBindUIContainer) {
			UIView.transform.SetParent(appState.uiContainer.transform, false);
		}
		UIView.SetActive(true);
		appState.uiViewMode |= modeUIView;
	}
}
