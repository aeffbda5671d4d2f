/*
 * Keeps a per-language count of free items, restored from local prefs and raised by server data.
 * ReadLocalData and ParseServerData both pass values through UpdateDictValue, which accepts only
 * counts from 1 to the language's alphabet length and only lets a count grow. Changes are written
 * back as one merged string. NumberOfFreeItems returns the current language's count; for a missing
 * language it takes the none entry or the default, caches it and flushes it to file.
 */
using System.Collections.Generic;

using UnityEngine;

public static class FreeItemsDLCControl
{
    public const string DATA_BLOCK_NAME_SL = "FreeItems";

    /// <summary>
    /// Used only when neither the current language nor none has a count.
    /// </summary>
    private const int _DEFAULT_FREE_ITEMS_NUMBER_SL = 6;

    //================
    // Server KEYS
    //================
    // is a string like: "none_7_en_6_it_5_fr_9_sp_5"
    private const string _DEFAULT_FREE_ITEMS_NUMBER_STRING_L = "";
    /// <summary>
    /// Field name in the server JSON; prefixed with "FreeItems_", it is also the local prefs key.
    /// </summary>
    private const string _KEY_FREE_ITEMS_NUMBER_STRING_L = "numberOfItems";


    /// <summary>
    /// Created on first access through _FreeItems_S, so code that uses the property never sees
    /// null.
    /// </summary>
    private static Dictionary<MageAppUILang, int> _freeItems_S_container;

    private static Dictionary<MageAppUILang, int> _FreeItems_S
    {
        get
        {
            if (_freeItems_S_container == null)
            {
                _freeItems_S_container = new Dictionary<MageAppUILang, int>();
            }
            return _freeItems_S_container;
        }
        set { _freeItems_S_container = value; }
    }

    /// <summary>
    /// AppSettings.instance.freeItems is fetched once on first access and reused.
    /// </summary>
    private static AppSettings.FreeItemsSettings _freeItemsSettingsContainer;

    private static AppSettings.FreeItemsSettings _FreeItemsSettings
    {
        get
        {
            if (_freeItemsSettingsContainer == null)
            {
                _freeItemsSettingsContainer = AppSettings.instance.freeItems;
            }
            return _freeItemsSettingsContainer;
        }
    }

    public static int NumberOfFreeItems
    {
        get
        {
            int returnValue = 0;
            if (_FreeItems_S.TryGetValue(AppStateProxy.CurrentLang, out returnValue))
            {
                return returnValue;
            }
            else
            {
                if (!_FreeItems_S.TryGetValue(MageAppUILang.none, out returnValue))
                {
                    // Example: no entry for the current language and none → 6, which the clamp
                    // below lowers to 5 if the alphabet has 5 letters.
                    returnValue = _DEFAULT_FREE_ITEMS_NUMBER_SL;
                }

                returnValue =
                    Mathf.Clamp(returnValue, 1, AlphabetsData.AlphabetLength);

                // Caching the derived count means later reads take the first branch; it is also
                // saved and flushed at once.
                _FreeItems_S.Add(AppStateProxy.CurrentLang, returnValue);
                SaveFreeItemsStringToLocalPrefs();
                MgLocalPrefsWrapper.TriggerSaveToFile();
                return returnValue;
            }
        }
    }

    private static bool _loadPlayerPrefs = true;

    public static void ReadLocalData()
    {
        // A reset clears the stored string and version and re-arms the guard, so this call reads
        // the reset value.
        if (_FreeItemsSettings.resetLocalDataAtAppStart)
        {
            _loadPlayerPrefs = true;
            ResetLocalData();
        }

        if (!_loadPlayerPrefs)
        {
            return;
        }

        _loadPlayerPrefs = false;

        string allLangString = MgLocalPrefsWrapper.GetString(
            GetPrefKeyName(_KEY_FREE_ITEMS_NUMBER_STRING_L),
            string.Empty, _FreeItemsSettings.logMessages
        );

        // The stored string has the merged form, for example "none_7_en_6".
        Dictionary<MageAppUILang, int> allLangDictionary =
            StringTools.ParseStringIntoLangDictionary<int>(allLangString, '_');

        foreach (KeyValuePair<MageAppUILang, int> kvPair in allLangDictionary)
        {
            UpdateDictValue(kvPair.Key, kvPair.Value);
        }

        if (_FreeItemsSettings.logMessages && Debug.isDebugBuild)
        {
            foreach (KeyValuePair<MageAppUILang, int> kvPair in _FreeItems_S)
            {
                Debug.Log(
                    _FreeItemsSettings.logMessagesPrefix + ": free items number for lang = '"
                    + kvPair.Key + "': " + kvPair.Value
                );
            }
        }
    }

    public static void ParseServerData(JSONObject inputJsonObj)
    {
        if (LAJsonHelper.JsonObjIsNull(inputJsonObj,
            logResult: _FreeItemsSettings.logMessages,
            sourceLabel: _FreeItemsSettings.logMessagesPrefix
        ))
        {
            return;
        }

        // With ignoreVersionOfServerData set, every non-null block is processed and the stored
        // version is left unchanged.
        if ((!_FreeItemsSettings.ignoreVersionOfServerData
             && !DataBlockVersion.CheckIfNewVersionIsAvailable(
                 inputJsonObj, DATA_BLOCK_NAME_SL,
                 logResult: _FreeItemsSettings.logMessages,
                 sourceLabel: _FreeItemsSettings.logMessagesPrefix
             )
        ))
        {
            return;
        }

        // else.. Version is different. Server data will be load

        Dictionary<MageAppUILang, int> langDictionary =
            LAJsonHelper.ParseJsonStringIntoLangDictionary<int>(
                inputJsonObj[_KEY_FREE_ITEMS_NUMBER_STRING_L],
                separator: '_'
            );

        bool hasChanges = false;
        foreach (KeyValuePair<MageAppUILang, int> kvPair in langDictionary)
        {
            // Server data can only raise counts. Example: local en 6 and server en 5 keeps 6 and
            // reports no change.
            if (UpdateDictValue(kvPair.Key, kvPair.Value))
                hasChanges = true;
        }

        if (_FreeItemsSettings.logMessages && Debug.isDebugBuild)
        {
            foreach (KeyValuePair<MageAppUILang, int> kvPair in _FreeItems_S)
            {
                Debug.Log(
                    _FreeItemsSettings.logMessagesPrefix + ": free items number for lang = '"
                    + kvPair.Key + "': " + kvPair.Value
                );
            }
        }

        // This only saves; ParseFile in AppDataLoader flushes the prefs file after all blocks are
        // parsed.
        if (hasChanges)
            SaveFreeItemsStringToLocalPrefs();
    }

    private static string GetPrefKeyName(string suffix)
    {
        return DATA_BLOCK_NAME_SL + "_" + suffix;
    }

    private static void ResetLocalData()
    {
        // ResetString writes the default only when the key already exists.
        MgLocalPrefsWrapper.ResetString(
            GetPrefKeyName(_KEY_FREE_ITEMS_NUMBER_STRING_L),
            defaultValue: _DEFAULT_FREE_ITEMS_NUMBER_STRING_L,
            logResult: _FreeItemsSettings.logMessages
        );

        DataBlockVersion.ResetLocalData(DATA_BLOCK_NAME_SL);
    }

    private static bool UpdateDictValue(MageAppUILang lang, int newValue)
    {
        if (_FreeItemsSettings.logMessages && Debug.isDebugBuild)
        {
            Debug.Log(
                _FreeItemsSettings.logMessagesPrefix + ": try to set value "
                + newValue + " for lang = " + lang + " at " + Time.time
            );
        }

        // Example for a 26-letter alphabet: 0 and 27 are rejected, 1 to 26 are accepted.
        if (newValue <= 0 || newValue > AlphabetsData.GetAlphabetLength(lang))
            return false;

        if (_FreeItems_S.ContainsKey(lang))
        {
            if (newValue > _FreeItems_S[lang])
            {
                _FreeItems_S[lang] = newValue;
                return true;
            }
        }
        else
        {
            _FreeItems_S.Add(lang, newValue);
            return true;
        }

        return false;
    }

    private static void SaveFreeItemsStringToLocalPrefs()
    {
        string allLangString = StringTools.MergeLangDictionaryIntoString<int>(_FreeItems_S, "_");

        // An empty merge result is not written, so the earlier stored string stays.
        if (!string.IsNullOrEmpty(allLangString))
        {
            MgLocalPrefsWrapper.SaveString(
                GetPrefKeyName(_KEY_FREE_ITEMS_NUMBER_STRING_L),
                allLangString,
                _FreeItemsSettings.logMessages
            );
        }
    }
}
