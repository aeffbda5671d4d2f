/// <summary>
/// Language button: makes its language the current one and broadcasts langChangedMsg.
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
		}
	}
}
