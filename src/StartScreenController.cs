using System.Collections.Generic;
using System.Linq;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

/// <summary>
/// The start screen: shows what the game left for it (the full-version offer, the final effect),
/// shows the current language's grid and collects its letter progress once per language, fades in
/// and unlocks the UI. It shows the current language's promo icons in their grid positions and gives
/// them back to the CrossManager before the scene changes.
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
	/// Each language's letter grid, inactive in the scene: only the current language's is shown, so its
	/// cells wake up, and take their painting paths, in their own language.
	/// </summary>
	public Dictionary<MageAppUILang, GameObject> langGrids;
	public ButtonWidget getFullVersionButton;
	public GameObject finalEffectObj;
	/// <summary>
	/// Spots for promo icons, one per grid position: the first is position 1.
	/// </summary>
	public Transform[] promoSlots;

	readonly List<PromoIconBehaviour> _shownIcons = new List<PromoIconBehaviour>();

	public static void LockStartScreen(bool value) {
		lockTouch = value;
	}

	GameObject ShowLangGrid() {
		MageAppUILang lang = GlobalSingletonBehaviour<AppState>.instance.currentLang;
		foreach (var pair in langGrids) {
			pair.Value.SetActive(pair.Key == lang);
		}
		return langGrids.SafeGet(lang, null);
	}

	void RegisterLettersProgress() {
		GameObject grid = ShowLangGrid();
		if (!GameProgress.NeedToGetLangProgress || grid == null) {
			return;
		}
		foreach (TouchOnLetter cell in grid.GetComponentsInChildren<TouchOnLetter>()) {
			GameProgress.RegisterLetterState(cell.letterIndex, ObjectDrawState.UserPaintingExists(cell.gameObject, true));
		}
	}

	/// <summary>
	/// The ready icons go to the language's positions in the cross-promo state's order: the first
	/// icon to the first position. They are placed again whenever that list changes. Nothing is
	/// asked before the CrossManager is initialized: a language's app list is read only once.
	/// </summary>
	void PlacePromoIcons() {
		CrossManager cross = GlobalSingletonBehaviour<CrossManager>.instance;
		if (!cross.initialized) {
			return;
		}
		List<PromoIconBehaviour> icons = cross.GetIconsForCurrentLanguage();
		if (icons.SequenceEqual(_shownIcons)) {
			return;
		}
		_shownIcons.Clear();
		_shownIcons.AddRange(icons);
		List<int> places = AppLinksDLCControl.GetPlaces(GlobalSingletonBehaviour<AppState>.instance.currentLang);
		for (int i = 0; i < icons.Count && i < places.Count; i++) {
			if (promoSlots == null || places[i] > promoSlots.Length || promoSlots[places[i] - 1] == null) {
				continue;
			}
			icons[i].placementController.PlacePrefab(promoSlots[places[i] - 1]);
			icons[i].animationController.Run();
		}
	}

	void HidePromoIcons() {
		GlobalSingletonBehaviour<CrossManager>.instance.HideAllActiveIcons();
		_shownIcons.Clear();
	}

	void OnLangChanged() {
		RegisterLettersProgress();
		// the left language's icons go back, so the CrossManager can let them go
		HidePromoIcons();
	}

	void Awake() {
		LockStartScreen(false);
		ShowLangGrid();
		Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		GameScreensSwitcher.beforeSceneChangesEvent += HidePromoIcons;
	}

	void Update() {
		// the offer opens once the scene's objects have started (its prompt needs MainVoice's audio)
		if (showGetFullVersionView) {
			showGetFullVersionView = false;
			if (getFullVersionButton != null) {
				getFullVersionButton.Touch();
			}
		}
		PlacePromoIcons();
	}

	void Start() {
		RegisterLettersProgress();

		if (showGameFinalEffect) {
			showGameFinalEffect = false;
			if (finalEffectObj != null) {
				finalEffectObj.SetActive(true);
			}
		}

		GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeOut();
		// the screen is ready: let the UI take taps (LA_UIEventProxy starts locked)
		Messenger.Broadcast<bool>(LA_UIEventProxyState.stampAndLockEvent, false);
	}

	void OnDestroy() {
		// the screen is gone with its lock: what the next screen holds takes taps
		LockStartScreen(false);
		GameScreensSwitcher.beforeSceneChangesEvent -= HidePromoIcons;
		if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg)) {
			Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChanged);
		}
	}
}
