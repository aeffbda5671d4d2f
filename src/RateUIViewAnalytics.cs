/*
 * Sends analytics events for the rate view. Each event is named after the view block name and the
 * current view mode, and carries the action in an "action" parameter.
 */
using System.Collections.Generic;

public static class RateUIViewAnalytics {

    private const string _PARAMETER_NAME = "action";

    private static string _CustomEventName {
        get {
            // The event name is the block name, an underscore and the mode name from
            // EnumTools.GetName, so events are split by the current view mode.
            return RateUIViewDLCControl.DATA_BLOCK_NAME_SL + "_" + EnumTools.GetName<RateUIViewDLCControl.ViewMode>(RateUIViewDLCControl.CurrentViewMode);
        }
    }

    private static void SendEvent(string value) {
        UnityAnalyticsWrapper.SendEvent(_CustomEventName, _PARAMETER_NAME, value, AppSettings.instance.rate.logMessages);
    }

    public static void OpenView() {
        SendEvent("open_view");
    }
    public static void YesBtn(int openingCount) {
        // Buckets the count: 1 to 5 are sent as their own number, 7 becomes "6-10", 18 becomes
        // "16-20" and anything above 20 becomes "20+". Zero and negative counts also pass through
        // as their number.
        string valueStr = string.Empty;
        if (openingCount <= 5) {
            valueStr = openingCount.ToString();
        } else if (openingCount <= 10) {
            valueStr = "6-10";
        } else if (openingCount <= 15) {
            valueStr = "11-15";
        } else if (openingCount <= 20) {
            valueStr = "16-20";
        } else {
            valueStr = "20+";
        }
        // The action and the bucketed count go into one event as two parameters, rather than
        // through the single-parameter SendEvent.
        Dictionary<string, object> customDataDict = new Dictionary<string, object>();
        customDataDict.Add(_PARAMETER_NAME, "yes");
        customDataDict.Add("yes_opening_count", valueStr);
        UnityAnalyticsWrapper.SendEvent(_CustomEventName, customDataDict, AppSettings.instance.rate.logMessages);
    }
    public static void YesBtnRejectPG() {
        SendEvent("yes_reject_pg");
    }
    public static void NoBtn() {
        SendEvent("no");
    }
}
