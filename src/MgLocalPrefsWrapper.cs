/*
 * Static front over the MgLocalPrefs singleton, with typed get, save and reset calls for int,
 * bool, string, enum and float, plus optional logging. Bools are stored as ints 1 or 0, and enums
 * as their names in string slots. Gets start from the caller's default and return it when the key
 * holds nothing. TriggerSaveToFile asks the prefs to save to file; the DLC code calls it after a
 * batch of changes.
 */
using UnityEngine;

public static class MgLocalPrefsWrapper
{
    // _localPrefsContainer + _localPrefs =
    // =  singleton for local prefs
    private static MgLocalPrefs _localPrefsContainer;

    /// <summary>
    /// MgLocalPrefs.instance is fetched on first use and cached.
    /// </summary>
    private static MgLocalPrefs _LocalPrefs
    {
        get
        {
            if (_localPrefsContainer == null)
            {
                _localPrefsContainer = MgLocalPrefs.instance;
            }

            return _localPrefsContainer;
        }
    }

    //================================
    // If Local prefs don't contain some value that we try to get
    //  we set up default variable to 0 without this action
    // only when we will call method 'MgLocalPrefs.SetInt(variable)'
    //  Local Prefs will add this value with key
    //==================================
    public static bool ConvertIntToBool(int intValue)
    {
        // Only 1 reads as true; 0, 2 or -1 read as false.
        return intValue == 1;
    }

    public static int ConvertBoolToInt(bool boolValue)
    {
        return boolValue ? 1 : 0;
    }

    public static bool HasKey(string key, bool logResult = false)
    {
        bool result = _LocalPrefs.HasKey(key);

        if (logResult && Debug.isDebugBuild)
            Debug.Log("HasKey (key = '" + key + "') in local prefs: " + result.ToString()
                      + " at " + Time.time);

        return result;
    }

    public static void DeleteKey(string key, bool logResult = false)
    {
        _LocalPrefs.DeleteKey(key);

        if (logResult && Debug.isDebugBuild)
            Debug.Log("DeleteKey (key = '" + key + "') in local prefs at " + Time.time);
    }

    //================================
    // GetInt returns local value if existed
    // and return it to defaultValue if it is not
    //==================================
    public static int GetInt(string key, int defaultValue, bool logResult = false)
    {
        int intValue = defaultValue;

        // intValue starts as the default and is passed by ref, so the prefs overwrite it only when
        // they have a value.
        _LocalPrefs.GetInt(key, ref intValue);

        if (logResult)
            LogGetMessage(key, intValue);

        return intValue;
    }

    public static void SaveInt(string key, int value, bool logResult = false)
    {
        if (logResult)
            LogSaveMessage(key, value);

        _LocalPrefs.SetInt(key, value);
    }

    public static void ResetInt(string key, int defaultValue, bool logResult = false)
    {
        if (logResult)
            LogResetMessage(key, defaultValue);

        // The string indexer serves as the presence test, so a reset never creates a key that was
        // absent.
        if (_LocalPrefs[key] != null)
            _LocalPrefs.SetInt(key, defaultValue);
    }
    //================================


    //================================
    public static bool GetBool(string key, bool defaultValue, bool logResult = false)
    {
        int intValue = ConvertBoolToInt(defaultValue);
        // A stored int goes through ConvertIntToBool, so only a stored 1 gives true.
        _LocalPrefs.GetInt(key, ref intValue);
        bool boolValue = ConvertIntToBool(intValue);

        if (logResult)
            LogGetMessage(key, boolValue);

        return boolValue;
    }

    public static void SaveBool(string key, bool value, bool logResult = false)
    {
        if (logResult)
            LogSaveMessage(key, value);

        _LocalPrefs.SetInt(key, ConvertBoolToInt(value));
    }

    public static void ResetBool(string key, bool defaultValue, bool logResult = false)
    {
        if (logResult)
            LogResetMessage(key, defaultValue);

        if (_LocalPrefs[key] != null)
            _LocalPrefs.SetInt(key, ConvertBoolToInt(defaultValue));
    }
    //================================


    //================================
    public static string GetString(string key, string defaultValue, bool logResult = false)
    {
        string returnValue = defaultValue;

        // A null from the indexer means the key is absent, and the default is kept.
        if (_LocalPrefs[key] != null)
        {
            returnValue = _LocalPrefs[key];
        }

        if (logResult)
            LogGetMessage(key, returnValue);

        return returnValue;
    }

    public static void SaveString(string key, string value, bool logResult = false)
    {
        if (logResult)
            LogSaveMessage(key, value);

        _LocalPrefs[key] = value;
    }

    public static void ResetString(string key, string defaultValue, bool logResult = false)
    {
        if (logResult)
            LogResetMessage(key, defaultValue);

        if (_LocalPrefs[key] != null)
            _LocalPrefs[key] = defaultValue;
    }
    //================================
    public static T GetEnum<T>(string key, T defaultValue, bool logResult = false)
    {
        // Enums are stored by name: SaveEnum with MageAppUILang.en stores "en". An empty or
        // missing string returns the default.
        string enumName = GetString(key, string.Empty);

        T enumValue = string.IsNullOrEmpty(enumName) == false ?
            EnumTools.Parse<T>(enumName) : defaultValue;

        if (logResult)
            LogGetMessage(key, enumValue);

        return enumValue;
    }

    public static void SaveEnum<T>(string key, T value, bool logResult = false)
    {
        if (logResult)
            LogSaveMessage(key, value);

        // The inner SaveString call does not log, so only one message appears.
        SaveString(key, EnumTools.GetName<T>(value));
    }

    public static void ResetEnum<T>(string key, T defaultValue, bool logResult = false)
    {
        if (logResult)
            LogResetMessage(key, defaultValue);

        ResetString(key, EnumTools.GetName<T>(defaultValue));
    }

    //================================
    public static float GetFloat(string key, float defaultValue, bool logResult = false)
    {
        float returnValue = defaultValue;

        _LocalPrefs.GetFloat(key, ref returnValue);

        if (logResult)
            LogGetMessage(key, returnValue);

        return returnValue;
    }

    public static void SaveFloat(string key, float value, bool logResult = false)
    {
        if (logResult)
            LogSaveMessage(key, value);

        _LocalPrefs.SetFloat(key, value);
    }

    public static void ResetFloat(string key, float defaultValue, bool logResult = false)
    {
        if (logResult)
            LogResetMessage(key, defaultValue);

        // Unlike the other resets, this writes the default even when the key is absent.
        _LocalPrefs.SetFloat(key, defaultValue);
    }
    //================================


    private static void LogGetMessage<T>(string key, T value)
    {
        Debug.Log("Get " + typeof(T).Name + " from local prefs: key = '" + key
                  + "', value = '" + value.ToString() + "' at " + Time.time);
    }

    private static void LogSaveMessage<T>(string key, T value)
    {
        Debug.Log("Save " + typeof(T).Name + " to local prefs: key = '" + key
                  + "', value = '" + value.ToString() + "' at " + Time.time);
    }

    private static void LogResetMessage<T>(string key, T value)
    {
        Debug.Log("Reset " + typeof(T).Name + " in local prefs: key = '" + key
                  + "', value = '" + value.ToString() + "' at " + Time.time);
    }

    public static void TriggerSaveToFile()
    {
        _LocalPrefs.Save(true);
    }
}
