using FullInspector;

/// <summary>
/// Base of what shows something per language: DoInitAwake sets it up, OnChangeLangUI follows each
/// language change.
/// </summary>
public abstract class BaseLangSwitcherFI : BaseBehavior {

	protected abstract void OnChangeLangUI(MageAppUILang newLang);

	protected abstract void DoInitAwake();

	void OnLangChanged() {
		OnChangeLangUI(GlobalSingletonBehaviour<AppState>.instance.currentLang);
	}

	void Awake() {
		DoInitAwake();
		Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
	}

	void OnDestroy() {
		if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg)) {
			Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		}
	}
}
