// Stand-in for the device layer (SysUtilsProxy, the native Android/iOS plugin): a phone that is not a TV; installed apps come from UNITY_INSTALLED_APPS.
using System;
using UnityEngine;

public static class SysUtilsProxy {
    public static bool isTV {
        get { return false; }
    }

    /// <summary>
    /// The Android API level the stand-in device reports (26: Android 8.0).
    /// </summary>
    public static int apiLevel {
        get { return 26; }
    }

    /// <summary>
    /// True when the id is one of the comma-separated ids in the environment variable
    /// UNITY_INSTALLED_APPS (read on every call; blanks around ids are ignored).
    /// </summary>
    public static bool AppIsInstalled(string appId) {
        if (string.IsNullOrEmpty(appId)) {
            return false;
        }
        string installed = Environment.GetEnvironmentVariable("UNITY_INSTALLED_APPS");
        if (string.IsNullOrEmpty(installed)) {
            return false;
        }
        foreach (string id in installed.Split(',')) {
            if (string.Equals(id.Trim(), appId.Trim(), StringComparison.Ordinal)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens another app by its uri; here that is Application.OpenURL, which prints it.
    /// </summary>
    public static void OpenApp(string appUri, bool newTask) {
        Application.OpenURL(appUri);
    }
}
