/*
 * Measures how long a user takes to buy an in-app product and reports it to analytics. Start
 * stores the first-run moment in local prefs, and Update adds one saved second per second of play
 * while any product stays locked. The message sent before the purchase screen opens stamps the
 * time and reads the letter index from the lock button. A successful purchase of a listed product
 * triggers SendEvents, which reports play time, time since first run, time on the purchase screen
 * and the letter; once every listed product is unlocked the object deactivates itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UA_PurchaseTimer : GlobalSingletonBehaviour<UA_PurchaseTimer>
{
    #region Fields & Properties
    
    // Для отладки: вывод сообщений в лог.
    private bool logMessages = false;

    private const string _DATA_BLOCK_NAME_L = "PurchaseTimer";
    private const string _FIRST_RUN_DATE_KEY = "firstRun";
    private const string _SECONDS_TIMER_KEY = "seconds";

    /// <summary>
    /// Unlock state for each language's product, filled in DoAwake and updated on successful
    /// purchases.
    /// </summary>
    private Dictionary<MageAppUILang, bool> _productsState;
    
    //Unlock flag
    private bool __unlockProduct = false;
    
    /// <summary>
    /// Play time in whole seconds, kept in prefs across sessions; _ticker gathers frame time toward
    /// the next second.
    /// </summary>
    private int _seconds;
    private float _ticker;
    /// <summary>
    /// Holds the Time.time when the purchase screen opened until SendEvents turns it into the time
    /// spent there.
    /// </summary>
    private float _iapViewTimer;
    /// <summary>
    /// Letter index read from the lock button found when the purchase screen opens, reported with
    /// the purchase.
    /// </summary>
    private int _letterIndex;
    private IAPProductsList _productsList;
    #endregion

    #region Methods
    //------------------------------------------------------------------------------------------
    // Получение именем ключа для блока данных L
    //------------------------------------------------------------------------------------------
    string GetPrefKeyName( string suffix )
    {
        return _DATA_BLOCK_NAME_L + "_" + suffix;
    }

    private void SendEvents()
    {
        string eventSuffix = "IapView";
        // Russian uses the bare "IapView" suffix; every other language appends its language
        // string.
        if (AppStateProxy.CurrentLang != MageAppUILang.ru)
            eventSuffix += "_" + AppStateProxy.CurrentLangStr;

        string eventValue = string.Empty;

        // Buckets stored play time: 2500 s is above 1800 and at most 3600, so it reports "30-60
        // minutes".
        if (_seconds <= 600)
            eventValue = "0-10 minutes";
        else if (_seconds <= 1800)
            eventValue = "10-30 minutes";
        else if (_seconds <= 3600)
            eventValue = "30-60 minutes";
        else if (_seconds <= 7200)
            eventValue = "1-2 hour";
        else if (_seconds <= 10800)
            eventValue = "2-3 hour";
        else if (_seconds <= 18000)
            eventValue = "3-5 hour";
        else if (_seconds <= 36000)
            eventValue = "5-10 hour";
        else if (_seconds <= 72000)
            eventValue = "10-20 hour";
        else
            eventValue = "20+ hour";
        UnityAnalyticsWrapper.SendEvent(eventSuffix, "timeToBuy", eventValue, logMessages);
        
        //Days ToBuy
        eventValue = string.Empty;
        
        // Parsing expects the form Start writes: a four-digit year, then month, day, hour and
        // minute, each followed by an underscore; the trailing underscore lets IndexOf find the
        // end of the minute. An empty or differently shaped value makes Substring or int.Parse
        // throw.
        string prefData = MgLocalPrefsWrapper.GetString(GetPrefKeyName(_FIRST_RUN_DATE_KEY), string.Empty, logMessages);
        int y = int.Parse(prefData.Substring(0, 4));
        int end = prefData.IndexOf("_", 5);
        int m = int.Parse(prefData.Substring(5, end - 5));
        int start = end + 1;
        end = prefData.IndexOf("_", start);
        int d = int.Parse(prefData.Substring(start, end - start));
        start = end + 1;
        end = prefData.IndexOf("_", start);
        int h = int.Parse(prefData.Substring(start, end - start));
        start = end + 1;
        end = prefData.IndexOf("_", start);
        int mi = int.Parse(prefData.Substring(start, end - start));
        
        System.DateTime softUserFirstRun = new System.DateTime(y, m, d, h, mi, 0);
        // Both sides use local time, matching how Start stored the moment.
        TimeSpan ts = System.DateTime.Now - softUserFirstRun;
        
        //forDays
        if (ts.Days <= 1)
        {
            // Under two whole days the span's Hours component, 0 to 23, picks the bucket; it
            // counts only the hours beyond whole days.
            if ((System.DateTime.Now - softUserFirstRun).Hours <= 3)
                eventValue = "0-3 hour";
            else if ((System.DateTime.Now - softUserFirstRun).Hours <= 5)
                eventValue = "3-5 hour";
            else if ((System.DateTime.Now - softUserFirstRun).Hours <= 10)
                eventValue = "5-10 hour";
            else if ((System.DateTime.Now - softUserFirstRun).Hours <= 23)
                eventValue = "10-23 hour";
        }
        else
        {
            // From two whole days on, the day count picks the bucket; 5 days gives "3-7 days".
            if ((System.DateTime.Now - softUserFirstRun).Days <= 3)
                eventValue = "2-3 days";
            else if ((System.DateTime.Now - softUserFirstRun).Days <= 7)
                eventValue = "3-7 days";
            else if ((System.DateTime.Now - softUserFirstRun).Days <= 10)
                eventValue = "7-10 days";
            else if ((System.DateTime.Now - softUserFirstRun).Days <= 15)
                eventValue = "10-15 days";
            else if ((System.DateTime.Now - softUserFirstRun).Days <= 30)
                eventValue = "15-30 days";
            else if ((System.DateTime.Now - softUserFirstRun).Days >= 30)
                eventValue = "30+ days";
        }
        UnityAnalyticsWrapper.SendEvent(eventSuffix, "daysToBuy", eventValue, logMessages);
        
        //ViewTime
        eventValue = string.Empty;
        // Opened at 100.0 and bought at 145.7 gives 45.7, floored to 45, so "30-60 seconds".
        _iapViewTimer = Time.time - _iapViewTimer;
        int secondsOnIapScreen = Mathf.FloorToInt(_iapViewTimer);
        
        if (secondsOnIapScreen <= 10)
            eventValue = "0-10 seconds";
        else if (secondsOnIapScreen <= 30)
            eventValue = "10-30 seconds";
        else if (secondsOnIapScreen <= 60)
            eventValue = "30-60 seconds";
        else if (secondsOnIapScreen <= 90)
            eventValue = "60-90 seconds";
        else if (secondsOnIapScreen <= 120)
            eventValue = "90-120 seconds";
        else if (secondsOnIapScreen <= 150)
            eventValue = "120-150 seconds";
        else if (secondsOnIapScreen <= 180)
            eventValue = "150-180 seconds";
        else if (secondsOnIapScreen <= 600)
            eventValue = "180-600 seconds";
        else
            eventValue = ">600 seconds";
        UnityAnalyticsWrapper.SendEvent(eventSuffix, "viewTime", eventValue, logMessages);
        
        // Sent as the language string, an underscore and the letter index.
        UnityAnalyticsWrapper.SendEvent(eventSuffix, "letter", AppStateProxy.CurrentLangStr + "_" + _letterIndex.ToString(), logMessages);
    }
    
    private void OnIapBeforeCreateUIView()
    {
        _iapViewTimer = Time.time;
        // Only one lock button is read; with none, the previous letter index stays.
        IAPUILockButtonWithUA lockButton = FindObjectOfType<IAPUILockButtonWithUA>();
        if (lockButton != null)
        {
            _letterIndex = lockButton.letterIndex;
        }
    }
    
    private void OnActionComplete(IAPAction command, string a_productId, bool didSucceed, string error)
    {
        if (command == IAPAction.Purchase)
        {
            if (didSucceed)
            {
                // Every product whose id matches is marked unlocked, and each match sends the full
                // event set.
                foreach (KeyValuePair<MageAppUILang, string> item in _productsList.products.dict)
                {
                    if (item.Value == a_productId)
                    {
                        _productsState[item.Key] = true;
                        SendEvents();
                    }
                }                
                // Ставим флажок, вдруг разлочили все продукты
                __unlockProduct = true;
                // An empty state table leaves the flag true, which also deactivates the object;
                // once inactive, Update stops counting.
                foreach (KeyValuePair<MageAppUILang, bool> item in _productsState)
                {
                    // если хотя бы один ещё не разлочен, вернём переменную обратно
                    if (!item.Value)
                        __unlockProduct = item.Value;
                }
                // Если действительно разлочены все, выключим объект
                if(__unlockProduct)
                    gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region MonoBehaviour
    protected override void DoAwake()
    {
        _productsState = new Dictionary<MageAppUILang, bool>();
        // Without a product list the method returns before the listeners are added, so no purchase
        // is reported, while the seconds counter still runs.
        _productsList = FindObjectOfType<IAPProductsList>();
        if (_productsList == null)
            return;

        // Initial unlock state comes from InAppProducts for each product id.
        foreach (KeyValuePair<MageAppUILang, string> item in _productsList.products.dict)
            _productsState.Add(item.Key, InAppProducts.instance.GetUnlock(item.Value));
        
        // ставим флажок
        __unlockProduct = true;
        // Пробегаем по всем разлоченным переменным
        foreach (KeyValuePair<MageAppUILang, bool> item in _productsState)
        {
            // если хотя бы один ещё не разлочен, вернём переменную обратно
            if (!item.Value)
                __unlockProduct = item.Value;
        }
        // Если действительно разлочены все, выключим объект
        if(__unlockProduct)
            gameObject.SetActive(false);
        
        Messenger.AddListener("mg_iapBeforeCreateUIView", OnIapBeforeCreateUIView);
        Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
    }
    
    void Start()
    {
        // Если вдруг все продукты разлочены, то не включаемся вообще
        if (__unlockProduct)
        {
            // Deactivating does not end this method, so the first-run date is still recorded and
            // the saved seconds are loaded.
            gameObject.SetActive(false);
        }

        string prefData = MgLocalPrefsWrapper.GetString(GetPrefKeyName(_FIRST_RUN_DATE_KEY), string.Empty, logMessages);
        // The date is written only while the key is empty, so it marks the first launch that
        // reached here.
        if (prefData.Length == 0)
        {
            // Получаем текущую дату, сохраняяем её в префсы
            string dataToSave = System.DateTime.Now.Year.ToString() + "_" +
                                System.DateTime.Now.Month.ToString() + "_" +
                                System.DateTime.Now.Day.ToString() + "_" +
                                System.DateTime.Now.Hour.ToString() + "_" +
                                System.DateTime.Now.Minute.ToString() + "_";        
            MgLocalPrefsWrapper.SaveString(GetPrefKeyName(_FIRST_RUN_DATE_KEY), dataToSave, logMessages);
        }
        
        // Получаем из префсов кол-во проработанных секунд, проведённых пользователем в приложении
        _seconds = MgLocalPrefsWrapper.GetInt(GetPrefKeyName(_SECONDS_TIMER_KEY), 0, logMessages);
    }
    
    //------------------------------------------------------------------------------------------
    // Основной цикл
    //------------------------------------------------------------------------------------------
    void Update()
    {
        if (__unlockProduct)
            return;
        
        // When _ticker reaches 1 it is reset to 0, dropping any fraction past 1, and the new total
        // is saved at once.
        _ticker += Time.deltaTime;
        if (_ticker >= 1)
        {
            _seconds += 1;
            MgLocalPrefsWrapper.SaveInt(GetPrefKeyName(_SECONDS_TIMER_KEY), _seconds, logMessages);
            _ticker = 0;
        }
    }
    
    //------------------------------------------------------------------------------------------
    // Деструктор
    //------------------------------------------------------------------------------------------
    protected override void DoDestroy()
    {
        // Each listener is removed only when the message table has its entry.
        if (Messenger.eventTable.ContainsKey("mg_iapBeforeCreateUIView"))
            Messenger.RemoveListener("mg_iapBeforeCreateUIView", OnIapBeforeCreateUIView);

        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete"))
            Messenger.RemoveListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
    }
    #endregion
}
