using System;

/// <summary>
/// UI languages of the app. The order is fixed: none first, then the languages.
/// </summary>
public enum MageAppUILang {
	none,
	en, ru, de, fr, es, it, pt, nl, zh,
	ko, ja, tr, uk, ar, fa, he, pl, sv
}

/// <summary>
/// Editions of one app.
/// </summary>
public enum MageAppType {
	freemium,
	paid,
	free,
	debug
}

/// <summary>
/// Store category of the app.
/// </summary>
public enum MageAppCategory {
	none,
	education,
	games
}

public enum MageAppPlatform {
	android,
	ios,
	amazon
}

/// <summary>
/// UI views that can be open at the same time; AppState keeps the open ones as a set of flags.
/// </summary>
[Flags]
public enum MageAppUIViewMode {
	none = 0,
	CrossPromotionView = 1,
	InAppView = 2,
	BuyFullVersionView = 4,
	ReviewView = 8
}

/// <summary>
/// Commands of the in-app view's buttons.
/// </summary>
public enum IAPAction {
	Restore,
	Purchase,
	PurchasePick,
	PurchaseAll,
	PurchaseFull,
	Close
}

/// <summary>
/// Requests to the get-full-version view.
/// </summary>
public enum FVTAction {
	CreateUIView
}

/// <summary>
/// The prompts MainVoiceController plays: the in-app view's and the timed one.
/// </summary>
public enum PlayState {
	inAppAudio,
	inTimeAudio
}
