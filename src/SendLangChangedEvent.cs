using RENNOVIA.Services.CrossPromotion;

/// <summary>
/// Language button: makes its language the current one, broadcasts langChangedMsg and tells the
/// CrossManager, which then loads the new language's promo icons.
/// </summary>
public class SendLangChangedEvent : ButtonWidget {
	public const string langChangedMsg = "SendLangChangedEvent.langChanged";

	public MageAppUILang lang;

	/// <summary>
	/// Refused under the same locks as the grid's letters: a scroll drag, the start-screen lock, an
	/// open view or the parental gate.
	/// </summary>
	protected override bool DoBreakTouch() {
		return base.DoBreakTouch() || ReactToScrollDrag.NoTouch || StartScreenController.lockTouch
			|| LA_UIEventProxyState.AnyOfAllLocks;
	}

	protected override void DoTouch() {
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		if (appState.currentLang == lang) {
			return;
		}
		appState.currentLang = lang;
		if (appState.currentLang == lang) {
			Messenger.Broadcast(langChangedMsg);
			GlobalSingletonBehaviour<CrossManager>.instance.ChangedLanguage();
		}
	}
}
