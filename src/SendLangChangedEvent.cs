using RENNOVIA.Services.CrossPromotion;

/// <summary>
/// Language button: makes its language the current one, broadcasts langChangedMsg and tells the
/// CrossManager, which then loads the new language's promo icons.
/// </summary>
public class SendLangChangedEvent : ButtonWidget {
	public const string langChangedMsg = "SendLangChangedEvent.langChanged";

	public MageAppUILang lang;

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
