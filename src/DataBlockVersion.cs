/*
 * Records, per data block prefix, the last server data version accepted, stored in local prefs
 * under "<prefix>_version". CheckIfNewVersionIsAvailable both compares and records, so a true
 * result already stores the new version before the caller applies the data. ResetLocalData deletes
 * the record, so the next valid server version is accepted.
 */
using UnityEngine;

public static class DataBlockVersion
{
    private const string _VERSION_KEY = "version";
    private const int _DEFAULT_VERSION_VALUE = -1;

    public static bool CheckIfNewVersionIsAvailable(JSONObject jsonObjWithVersion, string dataBlockPrefix, bool logResult = false, string sourceLabel = "")
    {
        int localVersion = MgLocalPrefsWrapper.GetInt(GetVersionKeyName(dataBlockPrefix), _DEFAULT_VERSION_VALUE, false);
        int serverVersion = LAJsonHelper.ParseJsonInt(jsonObjWithVersion[_VERSION_KEY], _DEFAULT_VERSION_VALUE);

        string message = sourceLabel + ": local data version is " + localVersion
                         + ". Server data version is " + serverVersion + ".";

        // A missing or non-numeric server version parses to -1 and is always rejected. Any other
        // value that differs from the local one, higher or lower, is accepted: local 3 and server
        // 2 returns true.
        if (serverVersion == _DEFAULT_VERSION_VALUE || serverVersion == localVersion)
        {
            if (logResult && Debug.isDebugBuild)
                Debug.Log(message + " Server data wont't be processed. At " + Time.time);

            return false;
        }

        MgLocalPrefsWrapper.SaveInt(GetVersionKeyName(dataBlockPrefix), serverVersion, false);

        if (logResult && Debug.isDebugBuild)
            Debug.Log(message + " Server data will be loaded. At " + Time.time);

        return true;
    }

    public static void ResetLocalData(string dataBlockPrefix)
    {
        MgLocalPrefsWrapper.DeleteKey(GetVersionKeyName(dataBlockPrefix), false);
    }

    private static string GetVersionKeyName(string dataBlockPrefix)
    {
        // Example: "FreeItems" → "FreeItems_version".
        return dataBlockPrefix + "_" + _VERSION_KEY;
    }
}
