/*
 * Loads the app's DLC data in two stages. LoadLocalPrefs, reached through Run, restores the stored
 * code version and has each DLC control read its saved data, once per session. RunServerLoader
 * compares that version with a remote settings value and starts the inherited loader only when the
 * remote value is non-empty and different. When the download finishes, DoAfterLoadingItem marks
 * failures for retry and passes good bytes to ParseFile, which stores the new version and sends
 * the "FreeItems", "RateUIView" and "Gameplay" blocks to their controls. LoadLocalPrefs must run
 * before RunServerLoader, or _codeVersion is still empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class AppDataLoader : DLCLoader
{
    /// <summary>
    /// One-shot guard: LoadLocalPrefs clears it, so repeated calls in a session do nothing.
    /// </summary>
    private static bool _loadPlayerPrefs = true;
    /// <summary>
    /// Empty until LoadLocalPrefs reads the stored value; RunServerLoader replaces it with the
    /// remote value before downloading.
    /// </summary>
    private static string _codeVersion = string.Empty;
    private static bool logMessages = false;

    /// <summary>
    /// The same name serves as the local prefs key and, through the platform-dependent wrapper, as
    /// the remote settings key.
    /// </summary>
    private const string _KEY_CODE_VERSION_S = "dlc_AppDataLoader_codeVersion";

    private static void ParseFile(byte[] jsonBytes)
    {
        try
        {

            // The bytes are decoded as UTF-8 first; any exception from parsing or from a control's
            // parser is caught below and only logged in debug builds.
            JSONObject response = new JSONObject(System.Text.Encoding.UTF8.GetString(jsonBytes));
            if (response != null)
            {
                if(response.type != JSONObject.Type.NULL)
                {
                    
                    // The version is persisted only after the JSON proved non-null, so a bad file
                    // leaves the old stored version and the next session's comparison downloads
                    // again.
                    MgLocalPrefsWrapper.SaveString(_KEY_CODE_VERSION_S, _codeVersion, logMessages);

                    if (response.HasField("FreeItems"))
                    {
                        FreeItemsDLCControl.ParseServerData(response["FreeItems"]);
                    }

                    // Skipped when rate settings are disabled, the same condition LoadLocalPrefs
                    // uses before reading that control's local data.
                    if (!AppSettings.instance.rate.disable && response.HasField("RateUIView"))
                    {
                        RateUIViewDLCControl.ParseServerData(response["RateUIView"]);

                    }
                    if (response.HasField("Gameplay"))
                    {
                        GameplayDLCControl.ParseServerData(response["Gameplay"]);
                    }

                    // Read all Dlc datablocks here
                }
                else if (Debug.isDebugBuild)
                {
                    Debug.Log("Can not read json! At " + Time.time);
                }
            }
            else if (Debug.isDebugBuild)
            {
                Debug.Log("Can not read json! At " + Time.time);
            }

        }
        catch (Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Exception caught: " + e);
            }
        }


        // Runs even after a caught exception, so values the controls saved before the failure are
        // still flushed.
        MgLocalPrefsWrapper.TriggerSaveToFile();
    }

    public static void LoadLocalPrefs()
    {
        if (!_loadPlayerPrefs)
        {
            return;
        }

        _loadPlayerPrefs = false;

        // The restored version is what RunServerLoader compares against to skip an unchanged
        // download.
        _codeVersion = MgLocalPrefsWrapper.GetString(_KEY_CODE_VERSION_S, string.Empty, logMessages);

        AppSettings app = AppSettings.instance;

        FreeItemsDLCControl.ReadLocalData();

        if (!app.rate.disable)
        {
            RateUIViewDLCControl.ReadLocalData();
        }

        GameplayDLCControl.ReadLocalData();

        // Read all Dlc datablocks here

        MgLocalPrefsWrapper.TriggerSaveToFile();
    }

    public static void RunServerLoader()
    {
        AppSettings app = AppSettings.instance;

        if (app.customDLC.disable == true)
        {
            return;
        }

        string remoteCodeVersion = UnityEngine.RemoteSettings.GetString(RemoteSettingsWrapper.GetPlatformDependantKey(_KEY_CODE_VERSION_S), string.Empty);

        // Example: stored "3" and remote "3" returns; stored "3" and remote "4" continues; an
        // empty remote value returns whatever is stored.
        if (string.IsNullOrEmpty(remoteCodeVersion) || (!string.IsNullOrEmpty(_codeVersion) && _codeVersion == remoteCodeVersion))
        {
            return;
        }

        _codeVersion = remoteCodeVersion;

        string serverFileName = app.customDLC.fileName;

        if (app.customDLC.testMode)
        {
            serverFileName += "_TEST";
        }

        Dictionary<string, string> paths = new Dictionary<string, string>();
        // Example: suffix "X", appFolder "app1", fileName "data" in test mode gives
        // "X/App/Android/app1/data_TEST.json"; the platform segment is fixed here.
        string tempLoaderPath = app.dlc.suffixContentUri
                                + "/App/Android/"
                                + app.customDLC.appFolder + "/"
                                + serverFileName
                                + ".json";
        // The one file is registered under an empty key, which DoAfterLoadingItem receives back
        // but does not use.
        paths.Add(string.Empty, tempLoaderPath);



        RunLoader<AppDataLoader>(paths, 0.2f, 5, 5f, 0f, 0f);
    }

    #region outside API

    /// <summary>
    /// Only the local stage; the download still needs a separate RunServerLoader call.
    /// </summary>
    internal static void Run()
    {
        LoadLocalPrefs();
    }

    #endregion

    protected override void DoAfterLoadingItem(string key, WWW www)
    {
        // A failed download asks DLCLoader for another pass (RunServerLoader allows 5, 5 s apart).
        _isRetryLoad = www == null || !string.IsNullOrEmpty(www.error);
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            byte[] jsonBytes = www.bytes;

            ParseFile(jsonBytes);
        }
        else if (Debug.isDebugBuild)
        {
            if (www == null)
            {
                Debug.LogWarning("Received server data is empty! at " + Time.time);
            }
            else
            {
                Debug.LogWarning("Received error from server: " + www.error + " at " + Time.time);
            }
        }
    }

}
