/// <summary>
/// Short access to the app language held by AppState.
/// </summary>
public static class AppStateProxy {

	public static MageAppUILang CurrentLang {
		get { return GlobalSingletonBehaviour<AppState>.instance.currentLang; }
	}

	public static string CurrentLangStr {
		get { return GlobalSingletonBehaviour<AppState>.instance.currentLangStr; }
	}
}
