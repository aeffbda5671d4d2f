/*
 * Decides when the in-app rate view is shown and keeps its settings. ReadLocalData loads saved
 * prefs once, ParseServerData merges a server JSON block into them and saves what changed, and
 * TryToShowRateUIView counts show attempts against a start frequency and then a regular frequency
 * before opening the view. RegisterUserRating records that the user has rated; from then on
 * _DisableDataProcessing is true, so server data is ignored and the view is not shown again. All
 * state lives in static fields shared by these methods, and the others see field defaults until
 * ReadLocalData has run.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RateUIViewDLCControl {

    public const string DATA_BLOCK_NAME_SL = "RateUIView";

    private static bool _loadPlayerPrefs = true;

    public enum ViewMode {
        SafeShort,
        SafeLong,
    }

    private static bool _userHasRatedThisApp_L = false;
    private static bool _viewIsEnabled_S;
    private static ViewMode _mode_S = ViewMode.SafeShort;
    private static bool _isStartFrequency_L;
    private static int _startFrequency_S;
    private static int _regularFrequency_S;
    /// <summary>
    /// Counts show attempts since the last show. It is not saved, so it starts from zero on each
    /// launch.
    /// </summary>
    private static int _frequencyCounter = 0;
    /// <summary>
    /// Number of times the view has been opened; it is saved to prefs and reported with the rating
    /// through RateUIViewAnalytics.YesBtn.
    /// </summary>
    private static int _viewOpeningCounter = 0;
    /// <summary>
    /// Per-language on/off switches. The field is null until ReadLocalData or ParseServerData
    /// creates it, and a language missing from it counts as enabled.
    /// </summary>
    private static Dictionary<MageAppUILang, bool> _langSwitches_S = null;

    #region ===== Private Static Data ======
    private const bool _DEFAULT_ENABLED_SL = true;
    private const ViewMode _DEFAULT_MODE_SL = ViewMode.SafeShort;
    private const int _DEFAULT_START_FREQUENCY_SL = 3;
    private const int _DEFAULT_REGULAR_FREQUENCY_SL = 5;
    private const bool _DEFAULT_USER_HAS_RATED_L = false;
    private const bool _DEFAULT_IS_START_FREQUENCY_L = true;
    private const int _DEFAULT_VIEW_OPENING_COUNT_L = 0;
    private const bool _DEFAULT_LANG_SWITCH_S = true;
    private const string _DEFAULT_LANG_SWITCHES_STRING_L = "";

    private const string _KEY_USER_HAS_RATED_L = "userRated";
    private const string _KEY_LANG_SWITCHES_STRING_L = "langs";
    private const string _KEY_IS_START_FREQUENCY_L = "isStartFreq";
    private const string _KEY_VIEW_OPENING_COUNT_L = "openCount";
    private const string _KEY_VIEW_IS_ENABLED_SL = "enabled";
    private const string _KEY_MODE_SL = "mode";
    private const string _KEY_START_FREQUENCY_SL = "startFreq";
    private const string _KEY_REGULAR_FREQUENCY_SL = "regularFreq";

    private static AppSettings.RateSystemSettings _rateAppSettingsContainer;
    private static AppSettings.RateSystemSettings _RateAppSettings {
        get {
            if (_rateAppSettingsContainer == null) {
                _rateAppSettingsContainer = AppSettings.instance.rate;
            }
            return _rateAppSettingsContainer;
        }
    }

    private static MageAppUILang _CurrentLangWrapper {
        get {
            // When forceLanguage is set, the settings pin a test language in place of the system
            // language.
            return _RateAppSettings.forceLanguage ? _RateAppSettings.languageToTest : RZ_SystemLanguage.GetLanguage();
        }
    }

    private static bool _DisableDataProcessing {
        get {
            // True once the user has rated, or on TV when the rate settings disable it for TV. It
            // blocks loading, server parsing and showing.
            return _userHasRatedThisApp_L || (SysUtilsProxy.isTV && AppSettings.instance.rate.disabledForTV);
        }
    }

    private static bool _DisableViewFromServer {
        get {
            // A disabled server flag takes precedence over the language switches; otherwise only
            // an explicit false for the current language disables the view.
            if (_viewIsEnabled_S == false) {
                return true;
            }
            MageAppUILang curLang = _CurrentLangWrapper;
            return (_langSwitches_S != null && _langSwitches_S.ContainsKey(curLang) && _langSwitches_S[curLang] == false);
        }
    }

    private static int _CurrentFrequency {
        get {
            // The start frequency applies until the first show; after that, the regular frequency
            // applies.
            return !_isStartFrequency_L ? _regularFrequency_S : _startFrequency_S;
        }
    }

    private static string GetPrefKeyName(string suffix) {
        return RateUIViewDLCControl.DATA_BLOCK_NAME_SL + "_" + suffix;
    }

    private static void RestartFrequencyCounter() {
        _frequencyCounter = 0;
    }

    private static void SetIsStartFrequencyFlag(bool newValue) {
        if (_isStartFrequency_L != newValue) {
            _isStartFrequency_L = newValue;
            MgLocalPrefsWrapper.SaveBool(GetPrefKeyName(_KEY_IS_START_FREQUENCY_L), newValue, _RateAppSettings.logMessages);
        }
    }

    /// <summary>
    /// Advances the counter on each call and returns true when it reaches the current frequency.
    /// With start 3 and regular 5, calls 1 and 2 return false, and call 3 returns true and switches
    /// to regular. The fifth call after that returns true again, so shows fall on attempts 3, 8 and
    /// 13. A frequency of 1 or less gives true on every call.
    /// </summary>
    private static bool CheckFrequencyCounter() {
        _frequencyCounter++;
        if (_frequencyCounter >= _CurrentFrequency) {
            RestartFrequencyCounter();
            if (_isStartFrequency_L) {
                SetIsStartFrequencyFlag(false);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes defaults back for every saved key, including the rated flag and opening count, and
    /// resets the block's version state through DataBlockVersion.
    /// </summary>
    private static void ResetLocalData() {
        MgLocalPrefsWrapper.ResetBool(GetPrefKeyName(_KEY_USER_HAS_RATED_L), false, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetInt(GetPrefKeyName(_KEY_VIEW_OPENING_COUNT_L), _DEFAULT_VIEW_OPENING_COUNT_L, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetBool(GetPrefKeyName(_KEY_VIEW_IS_ENABLED_SL), true, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetString(GetPrefKeyName(_KEY_LANG_SWITCHES_STRING_L), string.Empty, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetEnum<ViewMode>(GetPrefKeyName(_KEY_MODE_SL), ViewMode.SafeShort, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetInt(GetPrefKeyName(_KEY_REGULAR_FREQUENCY_SL), _DEFAULT_REGULAR_FREQUENCY_SL, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetBool(GetPrefKeyName(_KEY_IS_START_FREQUENCY_L), true, _RateAppSettings.logMessages);
        MgLocalPrefsWrapper.ResetInt(GetPrefKeyName(_KEY_START_FREQUENCY_SL), _DEFAULT_START_FREQUENCY_SL, _RateAppSettings.logMessages);
        DataBlockVersion.ResetLocalData(DATA_BLOCK_NAME_SL);
    }

    private static void ShowCustomRateUIView(OpenUIView openRateUIViewComp) {
        if (openRateUIViewComp != null) {
            // DoTouch is started by name through MonoBehaviour.Invoke; the opening is then logged
            // and the new count saved at once.
            openRateUIViewComp.Invoke("DoTouch", 0f);
            RateUIViewAnalytics.OpenView();
            _viewOpeningCounter++;
            MgLocalPrefsWrapper.SaveInt(GetPrefKeyName(_KEY_VIEW_OPENING_COUNT_L), _viewOpeningCounter, _RateAppSettings.logMessages);
        }
    }
    #endregion

    #region =============== PUBLIC STATICS ===============
    public static bool UserHasRatedThisApp {
        get {
            return _userHasRatedThisApp_L;
        }
    }

    public static ViewMode CurrentViewMode {
        get {
            return _mode_S;
        }
    }
    #endregion

    #region ===== Timer Data ======
    public static void ReadLocalData() {
        // A configured reset wipes prefs and forces a reload, even if this session already loaded
        // them.
        if (_RateAppSettings.resetLocalDataAtAppStart) {
            _loadPlayerPrefs = true;
            ResetLocalData();
        }
        // On the first call the rated flag is still false, so only the TV setting can stop loading
        // here. On later calls, a rated flag loaded earlier also blocks.
        if (_DisableDataProcessing || !_loadPlayerPrefs) {
            return;
        }
        // The flag is cleared before the rated check, so a rated user is not reloaded on later
        // calls.
        _loadPlayerPrefs = false;
        _userHasRatedThisApp_L = MgLocalPrefsWrapper.GetBool(GetPrefKeyName(_KEY_USER_HAS_RATED_L), _DEFAULT_USER_HAS_RATED_L, _RateAppSettings.logMessages);
        // When the user has already rated, nothing else is loaded. The remaining fields keep their
        // defaults, since _DisableDataProcessing now returns true and stops every path that reads
        // them.
        if (_userHasRatedThisApp_L) {
            return;
        }
        _viewOpeningCounter = MgLocalPrefsWrapper.GetInt(GetPrefKeyName(_KEY_VIEW_OPENING_COUNT_L), _DEFAULT_VIEW_OPENING_COUNT_L, _RateAppSettings.logMessages);
        _viewIsEnabled_S = MgLocalPrefsWrapper.GetBool(GetPrefKeyName(_KEY_VIEW_IS_ENABLED_SL), _DEFAULT_ENABLED_SL, _RateAppSettings.logMessages);
        string serializedStr = MgLocalPrefsWrapper.GetString(GetPrefKeyName(_KEY_LANG_SWITCHES_STRING_L), _DEFAULT_LANG_SWITCHES_STRING_L, _RateAppSettings.logMessages);
        _langSwitches_S = StringTools.ParseStringIntoLangDictionary<bool>(serializedStr, '_');
        if (_RateAppSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _langSwitches_S) {
                Debug.Log(_RateAppSettings.logMessagesPrefix + ": lang switch for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
        _mode_S = MgLocalPrefsWrapper.GetEnum<ViewMode>(GetPrefKeyName(_KEY_MODE_SL), _DEFAULT_MODE_SL, _RateAppSettings.logMessages);
        _regularFrequency_S = MgLocalPrefsWrapper.GetInt(GetPrefKeyName(_KEY_REGULAR_FREQUENCY_SL), _DEFAULT_REGULAR_FREQUENCY_SL, _RateAppSettings.logMessages);
        _isStartFrequency_L = MgLocalPrefsWrapper.GetBool(GetPrefKeyName(_KEY_IS_START_FREQUENCY_L), _DEFAULT_IS_START_FREQUENCY_L, _RateAppSettings.logMessages);
        // The start frequency is read only while the start phase is active; afterwards
        // _startFrequency_S is left as is, because _CurrentFrequency no longer uses it.
        if (_isStartFrequency_L) {
            _startFrequency_S = MgLocalPrefsWrapper.GetInt(GetPrefKeyName(_KEY_START_FREQUENCY_SL), _DEFAULT_START_FREQUENCY_SL, _RateAppSettings.logMessages);
        }
    }

    public static void ParseServerData(JSONObject inputJsonObj) {
        if (_DisableDataProcessing) {
            return;
        }
        if (LAJsonHelper.JsonObjIsNull(inputJsonObj, _RateAppSettings.logMessages, _RateAppSettings.logMessagesPrefix)) {
            return;
        }
        bool doWeNeedToUpdateData = _RateAppSettings.ignoreVersionOfServerData;
        if (!doWeNeedToUpdateData) {
            doWeNeedToUpdateData = DataBlockVersion.CheckIfNewVersionIsAvailable(inputJsonObj, DATA_BLOCK_NAME_SL, _RateAppSettings.logMessages, _RateAppSettings.logMessagesPrefix);
        }
        if (!doWeNeedToUpdateData) {
            return;
        }
        // The enabled flag is saved even when it turns false. In that case the language switches,
        // mode and frequencies are left untouched.
        bool serverViewIsEnabled = LAJsonHelper.ParseJsonBool(inputJsonObj[_KEY_VIEW_IS_ENABLED_SL], _DEFAULT_ENABLED_SL);
        if (serverViewIsEnabled != _viewIsEnabled_S) {
            _viewIsEnabled_S = serverViewIsEnabled;
            MgLocalPrefsWrapper.SaveBool(GetPrefKeyName(_KEY_VIEW_IS_ENABLED_SL), _viewIsEnabled_S, _RateAppSettings.logMessages);
        }
        if (_viewIsEnabled_S == false) {
            return;
        }
        if (_langSwitches_S == null) {
            _langSwitches_S = new Dictionary<MageAppUILang, bool>();
        }
        // Set whenever the merge changes the dictionary, so the saved string is rewritten only
        // when something actually changed.
        bool isStringOutOfSync = false;
        // The server sends the switches under "systemLangs", while the local copy is saved under
        // "langs".
        var serverLangSwitches = LAJsonHelper.ParseJsonStringIntoLangDictionary<bool>(inputJsonObj["systemLangs"], '_');
        List<MageAppUILang> removedLangs = new List<MageAppUILang>();
        // Removals are collected first and applied after the loop, because a Dictionary cannot be
        // changed while it is being enumerated.
        foreach (var pair in _langSwitches_S) {
            if (serverLangSwitches.ContainsKey(pair.Key) == false) {
                removedLangs.Add(pair.Key);
            }
        }
        foreach (var removedLang in removedLangs) {
            _langSwitches_S.Remove(removedLang);
            isStringOutOfSync = true;
        }
        // Server entries then overwrite changed values and add new languages, which leaves the
        // dictionary matching the server's set.
        foreach (var pair in serverLangSwitches) {
            if (_langSwitches_S.ContainsKey(pair.Key)) {
                if (_langSwitches_S[pair.Key] != pair.Value) {
                    _langSwitches_S[pair.Key] = pair.Value;
                    isStringOutOfSync = true;
                }
            } else {
                _langSwitches_S.Add(pair.Key, pair.Value);
                isStringOutOfSync = true;
            }
        }
        if (_RateAppSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _langSwitches_S) {
                Debug.Log(_RateAppSettings.logMessagesPrefix + ": rate switch for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
        if (isStringOutOfSync) {
            Dictionary<MageAppUILang, int> langSwitchesAsInts = new Dictionary<MageAppUILang, int>();
            foreach (var pair in _langSwitches_S) {
                langSwitchesAsInts.Add(pair.Key, MgLocalPrefsWrapper.ConvertBoolToInt(pair.Value));
            }
            string serializedString = StringTools.MergeLangDictionaryIntoString<int>(langSwitchesAsInts, "_");
            MgLocalPrefsWrapper.SaveString(GetPrefKeyName(_KEY_LANG_SWITCHES_STRING_L), serializedString, _RateAppSettings.logMessages);
        }
        // A new mode restarts the cycle: the start frequency applies again and the attempt counter
        // goes back to zero.
        ViewMode mode = LAJsonHelper.ParseJsonEnum<ViewMode>(inputJsonObj[_KEY_MODE_SL], _DEFAULT_MODE_SL);
        if (mode != _mode_S) {
            _mode_S = mode;
            MgLocalPrefsWrapper.SaveEnum<ViewMode>(GetPrefKeyName(_KEY_MODE_SL), mode, _RateAppSettings.logMessages);
            SetIsStartFrequencyFlag(true);
            RestartFrequencyCounter();
        }
        int serverFrequency = LAJsonHelper.ParseJsonInt(inputJsonObj[_KEY_REGULAR_FREQUENCY_SL], _DEFAULT_REGULAR_FREQUENCY_SL);
        if (serverFrequency != _regularFrequency_S) {
            _regularFrequency_S = serverFrequency;
            MgLocalPrefsWrapper.SaveInt(GetPrefKeyName(_KEY_REGULAR_FREQUENCY_SL), serverFrequency, _RateAppSettings.logMessages);
        }
        // The server's start frequency is taken only while the start phase is still active.
        if (_isStartFrequency_L) {
            serverFrequency = LAJsonHelper.ParseJsonInt(inputJsonObj[_KEY_START_FREQUENCY_SL], _DEFAULT_START_FREQUENCY_SL);
            if (serverFrequency != _startFrequency_S) {
                _startFrequency_S = serverFrequency;
                MgLocalPrefsWrapper.SaveInt(GetPrefKeyName(_KEY_START_FREQUENCY_SL), serverFrequency, _RateAppSettings.logMessages);
            }
        }
    }
    #endregion

    public static bool TryToShowRateUIView(OpenUIView openRateUIViewComp) {
        // CheckFrequencyCounter is checked last, so attempts are counted only while nothing else
        // blocks the view. When it returns true, the counter has already been reset for the next
        // cycle.
        if (AppSettings.instance.rate.disable || _DisableDataProcessing || _DisableViewFromServer || !CheckFrequencyCounter()) {
            return false;
        }
        if (openRateUIViewComp != null) {
            ShowCustomRateUIView(openRateUIViewComp);
            return true;
        }
        return false;
    }

    public static void RegisterUserRating() {
        // Runs only once. After the flag is saved, YesBtn reports how many times the view was
        // opened before the rating.
        if (!_userHasRatedThisApp_L) {
            _userHasRatedThisApp_L = true;
            MgLocalPrefsWrapper.SaveBool(GetPrefKeyName(_KEY_USER_HAS_RATED_L), _userHasRatedThisApp_L, _RateAppSettings.logMessages);
            RateUIViewAnalytics.YesBtn(_viewOpeningCounter);
        }
    }
    public static void OnCloseRateUIView() {
        // Asks the prefs wrapper to write pending values to file; RateUIViewCloser calls this when
        // the review view closes.
        MgLocalPrefsWrapper.TriggerSaveToFile();
    }
}
