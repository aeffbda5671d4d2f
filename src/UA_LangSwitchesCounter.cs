/*
 * Reports language-switch analytics in multi-language builds. On each language-changed message it
 * sends how long the previous language stayed active and, if the new language was used before, how
 * long the user was away from it, then bumps switch counts in PlayerPrefs. Start sends the stored
 * counts once on the next launch and resets them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_LangSwitchesCounter : GlobalSingletonBehaviour<UA_LangSwitchesCounter>
{
    #region Local

    #region Fields
    private int _switchesCounter;
    private float _timer;
    private MageAppUILang _timerLang;
    /// <summary>
    /// Per language, the realtime when the user last switched away from it; the entry is removed
    /// once a return is reported.
    /// </summary>
    private Dictionary<MageAppUILang, float> _returnTimers;
    #endregion Fields

    private const string _PLAYER_PREFS_KEY = "LangSwitches";

    #endregion

    #region Actions for GlobalSiglentonBehaviour

    /// <summary>
    /// Buckets by whole minutes: 250 s gives minute 4 and "4-5 minutes", 400 s gives minute 6 and
    /// "5-7 minutes", 20 minutes or more gives "20+ minutes".
    /// </summary>
    private string SecondsToMinutes(float seconds)
    {
        string retVal = string.Empty;
        int minutes = Mathf.FloorToInt(seconds / 60);
        if (minutes <= 4)
            retVal = minutes.ToString() + "-" + (minutes + 1).ToString() + " minutes";
        else if (minutes <= 6)
            retVal = "5-7 minutes";
        else if (minutes <= 9)
            retVal = "7-10 minutes";
		else if( minutes <= 14 )
			retVal = "10-15 minutes";
        else if (minutes <= 19)
            retVal = "15-20 minutes";
		else
            retVal = "20+ minutes";
        return retVal;
    }

    private void SendEvent(string eventSuffix, MageAppUILang lang, float seconds)
    {
        string val = SecondsToMinutes(seconds);
        SendEvent(eventSuffix, lang, val);
    }

    private void SendEvent(string eventSuffix, MageAppUILang lang, string eventValue)
    {
        if (!string.IsNullOrEmpty(eventValue))
        {
            // Languages whose enum value is at or after ko go under "ko+", the rest under "en-zh",
            // so this depends on the enum's declared order.
            string langType = ((int)lang >= (int)MageAppUILang.ko) ? "ko+" : "en-zh";
            // The event name looks like "rennovia.cp.activeLangTimer.ko+". The language name is the
            // parameter key and the bucket is its value.
            string eventName = "rennovia.cp." + eventSuffix + "." + langType;
            var pars = new Dictionary<string, object>();
            pars.Add(lang.ToString(), eventValue);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, pars);
        }
    }

    private void SendLangTimerEvent(MageAppUILang lang, float seconds)
    {
        SendEvent("activeLangTimer", lang, seconds);
    }

    private void SendLangReturnTimerEvent(MageAppUILang lang, float seconds)
    {
        SendEvent("returnToLangTimer", lang, seconds);
    }

    private void OnLangChangedMsg()
    {
        // A return to a language left earlier reports the time away and drops its entry, so the
        // next return is timed from a new departure.
        if (_returnTimers.ContainsKey(GlobalSingletonBehaviour<AppState>.instance.currentLang))
        {
            SendLangReturnTimerEvent(GlobalSingletonBehaviour<AppState>.instance.currentLang,
                Time.realtimeSinceStartup - _returnTimers[GlobalSingletonBehaviour<AppState>.instance.currentLang]);

            _returnTimers.Remove(GlobalSingletonBehaviour<AppState>.instance.currentLang);
        }

        // _timerLang still holds the language being left because it is overwritten only after the
        // active-time report.
        if (!_returnTimers.ContainsKey(_timerLang))
            _returnTimers.Add(_timerLang, Time.realtimeSinceStartup);
        else
            _returnTimers[_timerLang] = Time.realtimeSinceStartup;     

        // A language active from 10 s to 130 s of realtime reports 120 s, minute 2, "2-3 minutes".
        SendLangTimerEvent(_timerLang, Time.realtimeSinceStartup - _timer);
        _timer = Time.realtimeSinceStartup;
        _timerLang = GlobalSingletonBehaviour<AppState>.instance.currentLang;

        // The counter starts at zero each session, so the saved value is this session's count.
        _switchesCounter++;
        PlayerPrefs.SetInt(_PLAYER_PREFS_KEY, _switchesCounter);
        string prefsKey = "LangSwitches_" + GlobalSingletonBehaviour<AppState>.instance.currentLangStr;
        PlayerPrefs.SetInt(prefsKey, PlayerPrefs.GetInt(prefsKey, 0) + 1);
        PlayerPrefs.Save();    
    }
    #endregion Actions for GlobalSiglentonBehaviour

    #region Override MonoBehaviour

    protected override void DoAwake()
    {
        // Быстрая проверка. Если приложение вдруг однозыкочное, то всю эту фигню с инструментарием запускать не будем.
        if( !AppSettings.instance.ui.isMultiLang )
            return;

        // When the early return is taken, _returnTimers stays null and no listener is added.
        _returnTimers = new Dictionary<MageAppUILang, float>();
        _timer = Time.realtimeSinceStartup;
        _timerLang = GlobalSingletonBehaviour<AppState>.instance.currentLang;
        Messenger.AddListener(SendLangChangedEvent.langChangedMsg, OnLangChangedMsg);
    }

    private void Start()
    {        
        // Быстрая проверка. Если приложение вдруг однозыкочное, то всю эту фигню с инструментарием запускать не будем.
        if( !AppSettings.instance.ui.isMultiLang )
            return;

        // The -1 default marks a key never written; after the reset to 0, later launches send "0".
        int count = PlayerPrefs.GetInt(_PLAYER_PREFS_KEY, -1);
        if (count != -1)
        {
            var pars = new Dictionary<string, object>();
            pars.Add("switches", count.ToString());
            UnityEngine.Analytics.Analytics.CustomEvent("rennovia.cp.langSwitches", pars);

            PlayerPrefs.SetInt(_PLAYER_PREFS_KEY, 0);
        }

        foreach (var item in AppSettings.instance.ui.supportedLang)
        {
            if (item.Value)
            {
                string prefsKey = "LangSwitches_" + item.Key.ToString();
                var val = PlayerPrefs.GetInt(prefsKey, 0);
                if (val != 0)
                {
                    SendEvent("activeLangCount", item.Key, val.ToString());
                    PlayerPrefs.SetInt(prefsKey, 0);
                }
            }
        }
        PlayerPrefs.Save();
    }

    protected override void DoDestroy()
    {
        // Быстрая проверка. Если приложение вдруг однозыкочное, то всю эту фигню с инструментарием запускать не будем.
        if( AppSettings.instance != null  &&  !AppSettings.instance.ui.isMultiLang )
            return;

        // When AppSettings is already gone, this removal still runs.
        if (Messenger.eventTable.ContainsKey(SendLangChangedEvent.langChangedMsg))
            Messenger.RemoveListener(SendLangChangedEvent.langChangedMsg, OnLangChangedMsg);
    }

    #endregion Override MonoBehaviour
}
