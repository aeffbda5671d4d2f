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
