/*
 * Keeps two per-language gameplay audio settings, an in-app audio switch and a draw-more audio
 * delay, in two dictionaries keyed by UI language. ReadLocalData fills them from strings saved in
 * local prefs. ParseServerData rebuilds them from a server JSON block when its version is new or
 * version checks are ignored, saves them back, and then raises UpdateDataFromServerEvent. The
 * public properties look up the entry for AppStateProxy.CurrentLang and fall back to defaults when
 * that language has no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameplayDLCControl {

    public const string DATA_BLOCK_NAME_SL = "Gameplay";

    /// <summary>
    /// Raised at the end of ParseServerData, after both dictionaries and their saved strings have
    /// been replaced. It is not raised when the JSON is null or its version is not new.
    /// </summary>
    public static System.Action UpdateDataFromServerEvent;

    /// <summary>
    /// Makes ReadLocalData load prefs only once per session; it is set back to true only when a
    /// reset at app start is configured.
    /// </summary>
    private static bool _loadPlayerPrefs = true;

    private const bool _DEFAULT_IN_APP_AUDIO_STATE_SL = true;
    private const int _DEFAULT_DRAW_MORE_AUDIO_DELAY_SL = 45;

    private const string _KEY_IN_APP_AUDIO_STRING_SL = "inAppAudio";
    private const string _KEY_DRAW_MORE_AUDIO_STRING_SL = "drawMoreAudio";

    private const int _MIN_DRAW_MORE_AUDIO_DELAY = 10;

    /// <summary>
    /// Both dictionaries stay null until ReadLocalData or ParseServerData assigns them, so the
    /// properties below need one of those to have run first.
    /// </summary>
    private static Dictionary<MageAppUILang, bool> _inAppAudioLangValues;
    private static Dictionary<MageAppUILang, int> _drawMoreAudioLangValues;

    #region Properties

    public static bool IsDrawMoreAudioEnabled {
        get {
            // The comparison is strict: the default delay of 45 gives true, while a stored delay
            // of 10 or less switches draw-more audio off.
            return (DrawMoreAudioDelay > _MIN_DRAW_MORE_AUDIO_DELAY);
        }
    }
    public static int DrawMoreAudioDelay {
        get {
            // A language with no entry, such as one the server left out, gets the default of 45.
            if (_drawMoreAudioLangValues.ContainsKey(AppStateProxy.CurrentLang)) {
                return _drawMoreAudioLangValues[AppStateProxy.CurrentLang];
            }
            return _DEFAULT_DRAW_MORE_AUDIO_DELAY_SL;
        }
    }
    public static bool IsInAppAudioEnabled {
        get {
            // Audio is on unless the current language has an entry set to false. A missing entry
            // counts as enabled, which matches the true that ParseServerData writes for languages
            // the server leaves out.
            return (!_inAppAudioLangValues.ContainsKey(AppStateProxy.CurrentLang) || _inAppAudioLangValues[AppStateProxy.CurrentLang]);
        }
    }

    private static AppSettings.GameplaySettings _gameplayDLCSettingsContainer;
    private static AppSettings.GameplaySettings _GameplayDLCSettings {
        get {
            // Caches AppSettings.instance.gameplayDLC on first access; while that value is null,
            // the lookup repeats on each read.
            if (_gameplayDLCSettingsContainer == null) {
                _gameplayDLCSettingsContainer = AppSettings.instance.gameplayDLC;
            }
            return _gameplayDLCSettingsContainer;
        }
    }
    #endregion

    #region ===== Timer Data ======
    public static void ReadLocalData() {
        // A configured reset wipes the saved strings and forces a fresh load, even if prefs were
        // already loaded in this session.
        if (_GameplayDLCSettings.resetLocalDataAtAppStart) {
            _loadPlayerPrefs = true;
            ResetLocalData();
        }
        if (!_loadPlayerPrefs) {
            return;
        }
        // The flag is cleared before reading so later calls return early. Both dictionaries are
        // rebuilt from scratch rather than merged into.
        _loadPlayerPrefs = false;
        _inAppAudioLangValues = new Dictionary<MageAppUILang, bool>();
        // The key comes from GetPrefKeyName, so "inAppAudio" becomes "Gameplay_inAppAudio"; a key
        // that was never saved yields an empty string.
        string serializedString = MgLocalPrefsWrapper.GetString(GetPrefKeyName(_KEY_IN_APP_AUDIO_STRING_SL), string.Empty, _GameplayDLCSettings.logMessages);
        // The string is split into language entries with '_' as the separator, and the parsed
        // pairs are copied into a new dictionary owned by this class.
        var storedInAppAudio = StringTools.ParseStringIntoLangDictionary<bool>(serializedString, '_');
        foreach (var pair in storedInAppAudio) {
            _inAppAudioLangValues.Add(pair.Key, pair.Value);
        }
        if (_GameplayDLCSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _inAppAudioLangValues) {
                Debug.Log(_GameplayDLCSettings.logMessagesPrefix + ": in-app state for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
        _drawMoreAudioLangValues = new Dictionary<MageAppUILang, int>();
        serializedString = MgLocalPrefsWrapper.GetString(GetPrefKeyName(_KEY_DRAW_MORE_AUDIO_STRING_SL), string.Empty, _GameplayDLCSettings.logMessages);
        var storedDrawMoreDelays = StringTools.ParseStringIntoLangDictionary<int>(serializedString, '_');
        foreach (var pair in storedDrawMoreDelays) {
            _drawMoreAudioLangValues.Add(pair.Key, pair.Value);
        }
        if (_GameplayDLCSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _drawMoreAudioLangValues) {
                Debug.Log(_GameplayDLCSettings.logMessagesPrefix + ": draw more delay for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
    }

    public static void ParseServerData(JSONObject inputJsonObj) {
        if (LAJsonHelper.JsonObjIsNull(inputJsonObj, _GameplayDLCSettings.logMessages, _GameplayDLCSettings.logMessagesPrefix)) {
            return;
        }
        // The server block is applied when ignoreVersionOfServerData is set; otherwise it is
        // applied only when DataBlockVersion reports a newer version for the "Gameplay" block.
        bool doWeNeedToUpdateData = _GameplayDLCSettings.ignoreVersionOfServerData;
        if (!doWeNeedToUpdateData) {
            doWeNeedToUpdateData = DataBlockVersion.CheckIfNewVersionIsAvailable(inputJsonObj, DATA_BLOCK_NAME_SL, _GameplayDLCSettings.logMessages, _GameplayDLCSettings.logMessagesPrefix);
        }
        if (!doWeNeedToUpdateData) {
            return;
        }
        // Entries are kept only for languages that supportedLang marks as true. Other server
        // languages are dropped, and supported languages the server omits default to enabled.
        var serverInAppAudio = LAJsonHelper.ParseJsonStringIntoLangDictionary<bool>(inputJsonObj[_KEY_IN_APP_AUDIO_STRING_SL], '_');
        _inAppAudioLangValues = new Dictionary<MageAppUILang, bool>();
        foreach (var curPair in AppSettings.instance.ui.supportedLang) {
            if (curPair.Value == true) {
                if (serverInAppAudio.ContainsKey(curPair.Key)) {
                    _inAppAudioLangValues.Add(curPair.Key, serverInAppAudio[curPair.Key]);
                } else {
                    _inAppAudioLangValues.Add(curPair.Key, true);
                }
            }
        }
        if (_GameplayDLCSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _inAppAudioLangValues) {
                Debug.Log(_GameplayDLCSettings.logMessagesPrefix + ": got in-app state for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
        // Booleans are saved as ints through ConvertBoolToInt, then merged with "_" into one
        // string under the same key that ReadLocalData reads.
        var inAppAudioAsInts = new Dictionary<MageAppUILang, int>();
        foreach (var pair in _inAppAudioLangValues) {
            inAppAudioAsInts.Add(pair.Key, MgLocalPrefsWrapper.ConvertBoolToInt(pair.Value));
        }
        string serializedString = StringTools.MergeLangDictionaryIntoString<int>(inAppAudioAsInts, "_");
        // An empty string, as when no supported language is enabled, leaves the previously saved
        // value in place.
        if (!string.IsNullOrEmpty(serializedString)) {
            MgLocalPrefsWrapper.SaveString(GetPrefKeyName(_KEY_IN_APP_AUDIO_STRING_SL), serializedString, _GameplayDLCSettings.logMessages);
        }
        // The delays go through the same rebuild, with 45 for supported languages the server does
        // not list.
        var serverDrawMoreDelays = LAJsonHelper.ParseJsonStringIntoLangDictionary<int>(inputJsonObj[_KEY_DRAW_MORE_AUDIO_STRING_SL], '_');
        _drawMoreAudioLangValues = new Dictionary<MageAppUILang, int>();
        foreach (var curPair in AppSettings.instance.ui.supportedLang) {
            if (curPair.Value == true) {
                if (serverDrawMoreDelays.ContainsKey(curPair.Key)) {
                    _drawMoreAudioLangValues.Add(curPair.Key, serverDrawMoreDelays[curPair.Key]);
                } else {
                    _drawMoreAudioLangValues.Add(curPair.Key, _DEFAULT_DRAW_MORE_AUDIO_DELAY_SL);
                }
            }
        }
        if (_GameplayDLCSettings.logMessages && Debug.isDebugBuild) {
            foreach (var pair in _drawMoreAudioLangValues) {
                Debug.Log(_GameplayDLCSettings.logMessagesPrefix + ": got draw more delay for lang = '" + pair.Key + "': " + pair.Value);
            }
        }
        serializedString = StringTools.MergeLangDictionaryIntoString<int>(_drawMoreAudioLangValues, "_");
        if (!string.IsNullOrEmpty(serializedString)) {
            MgLocalPrefsWrapper.SaveString(GetPrefKeyName(_KEY_DRAW_MORE_AUDIO_STRING_SL), serializedString, _GameplayDLCSettings.logMessages);
        }
        // The event is raised last so that listeners read the already updated properties.
        if (UpdateDataFromServerEvent != null) {
            UpdateDataFromServerEvent.Invoke();
        }
    }
    #endregion

    private static string GetPrefKeyName(string suffix) {
        return DATA_BLOCK_NAME_SL + "_" + suffix;
    }

    /// <summary>
    /// Clears both saved strings and passes the same block name to DataBlockVersion.ResetLocalData,
    /// so that block's version state is reset along with the values.
    /// </summary>
    private static void ResetLocalData() {
        MgLocalPrefsWrapper.ResetString(GetPrefKeyName(_KEY_IN_APP_AUDIO_STRING_SL), string.Empty, _GameplayDLCSettings.logMessages);
        MgLocalPrefsWrapper.ResetString(GetPrefKeyName(_KEY_DRAW_MORE_AUDIO_STRING_SL), string.Empty, _GameplayDLCSettings.logMessages);
        DataBlockVersion.ResetLocalData(DATA_BLOCK_NAME_SL);
    }
}
