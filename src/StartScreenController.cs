using UnityEngine;

/// <summary>
/// The start screen: shows what the game left for it (the full-version offer, the final effect),
/// collects the grid's letter progress once per language, fades in and unlocks the UI.
/// </summary>
public class StartScreenController : MonoBehaviour {
	/// <summary>
	/// Set by the game when the child has gone past the free letters.
	/// </summary>
	public static bool showGetFullVersionView;
	/// <summary>
	/// Set by the game after the last letter.
	/// </summary>
	public static bool showGameFinalEffect;
	/// <summary>
	/// While set, the grid's letters and the start screen's views ignore taps.
	/// </summary>
	public static bool lockTouch;

	/// <summary>
	/// The grid's cells in letter order: the first is letter 1.
	/// </summary>
	public GameObject[] letterCells;
	public ButtonWidget getFullVersionButton;
	public GameObject finalEffectObj;

	public static void LockStartScreen(bool value) {
		lockTouch = value;
	}

	void RegisterLettersProgress() {
		if (!GameProgress.NeedToGetLangProgress) {
			return;
		}
		for (int i = 0; i < letterCells.Length; i++) {
			GameProgress.RegisterLetterState(i + 1, ObjectDrawState.UserPaintingExists(letterCells[i], true));
		}
	}

	void OnLangChanged() {
		RegisterLettersProgress();
	}

	void Awake() {
		LockStartScreen(false);
		Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
	}

	void Start() {
		RegisterLettersProgress();

		if (showGameFinalEffect) {
			showGameFinalEffect = false;
			if (finalEffectObj != null) {
				finalEffectObj.SetActive(true);
			}
		}
		if (showGetFullVersionView) {
			showGetFullVersionView = false;
			if (getFullVersionButton != null) {
				getFullVersionButton.Touch();
			}
		}

		GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeOut();
		// the screen is ready: let the UI take taps (LA_UIEventProxy starts locked)
		Messenger.Broadcast<bool>(LA_UIEventProxyState.stampAndLockEvent, false);
	}

	void OnDestroy() {
		if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg)) {
			Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		}
	}
}
