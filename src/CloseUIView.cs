using UnityEngine;

/// <summary>
/// Hides its UIView, takes its mode out of AppState.uiViewMode and tells the UI
/// (MageAppUIViewEvent.CloseUIView). With isHookEsc the Escape key closes it too.
/// </summary>
public class CloseUIView : ButtonWidget {
	public GameObject UIView;
	public MageAppUIViewMode UIViewMode;
	public bool isHookEsc;

	protected override void DoTouch() {
		if (UIView != null) {
			UIView.SetActive(false);
		}
		GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~UIViewMode;
		Messenger.Broadcast<MageAppUIViewMode>("MageAppUIViewEvent.CloseUIView", UIViewMode);
	}

	void Update() {
		if (isHookEsc && Input.GetKeyUp(KeyCode.Escape)) {
			Input.ResetInputAxes();
			Touch();
		}
	}
}
