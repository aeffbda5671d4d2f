using System;
using UnityEngine;

/// <summary>
/// App-wide state kept across scenes: the UI language, the open UI views and the parental gate.
/// </summary>
public class AppState : GlobalSingletonBehaviour<AppState> {
	const string _LANG_PREFS_KEY = "mg_currentLang";

	MageAppUILang _currentLang = MageAppUILang.none;

	/// <summary>
	/// The modes of the UI views open now.
	/// </summary>
	public MageAppUIViewMode uiViewMode = MageAppUIViewMode.none;

	/// <summary>
	/// While set (the parental gate is shown), widgets ignore taps.
	/// </summary>
	public bool lockWidgets;

	public readonly ParentalGateService parentalGateSvc = new ParentalGateService();

	GameObject _uiContainer;

	public bool isShowUIView {
		get { return uiViewMode != MageAppUIViewMode.none; }
	}

	/// <summary>
	/// The scene's parent of shown views, made when the scene first needs it.
	/// </summary>
	public GameObject uiContainer {
		get {
			if (_uiContainer == null) {
				_uiContainer = new GameObject("_auto_UIContainer");
			}
			return _uiContainer;
		}
	}

	/// <summary>
	/// No view open and widgets unlocked, as at a scene's start.
	/// </summary>
	public void ResetState() {
		uiViewMode = MageAppUIViewMode.none;
		lockWidgets = false;
	}

	public MageAppUILang defaultLang {
		get { return AppSettings.instance.ui.defaultLang; }
	}

	/// <summary>
	/// The saved language while the app supports it. Until one is saved: the device language when
	/// the app supports it, else the default language. Setting it saves it; a language the app does
	/// not support is refused.
	/// </summary>
	public MageAppUILang currentLang {
		get {
			if (_currentLang == MageAppUILang.none) {
				_currentLang = GetStartLang();
			}
			return _currentLang;
		}
		set {
			if (!IsSupportedLang(value)) {
				Debug.LogWarning("AppState: language '".AddTime() + value + "' is not supported!");
				return;
			}
			_currentLang = value;
			PlayerPrefs.SetString(_LANG_PREFS_KEY, value.ConvertToString());
			PlayerPrefs.Save();
		}
	}

	public string currentLangStr {
		get { return currentLang.ConvertToString(); }
	}

	MageAppUILang GetStartLang() {
		MageAppUILang lang;
		if (Enum.TryParse(PlayerPrefs.GetString(_LANG_PREFS_KEY, string.Empty), out lang) && IsSupportedLang(lang)) {
			return lang;
		}
		lang = RZ_SystemLanguage.GetLanguage();
		return IsSupportedLang(lang) ? lang : defaultLang;
	}

	/// <summary>
	/// A single-language app supports only its default language.
	/// </summary>
	static bool IsSupportedLang(MageAppUILang lang) {
		AppSettings.UISettings ui = AppSettings.instance.ui;
		if (lang == MageAppUILang.none || !Enum.IsDefined(typeof(MageAppUILang), lang)) {
			return false;
		}
		return ui.isMultiLang ? ui.supportedLang.SafeGet(lang, false) : lang == ui.defaultLang;
	}

	/// <summary>
	/// Local prefs that changed are written when the app goes to the background and when it quits.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if (paused) {
			MgLocalPrefs.instance.Save(false);
		}
	}

	void OnApplicationQuit() {
		MgLocalPrefs.instance.Save(false);
	}
}
