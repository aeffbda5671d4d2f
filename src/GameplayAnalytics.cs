/*
 * Thin wrappers that send gameplay events through UnityAnalyticsWrapper. Letter touches get an
 * event name per language, while game-mode, drawing-stage and repeat-count events all go under the
 * "GameMode" event with different parameter names.
 */
#region Usings


#endregion

public static class GameplayAnalytics
{
    #region Properties

    private static readonly string _GAME_DATA_EVENT = "GameMode";

    private static bool _logMessagesToConsole = false;
    #endregion
    #region Game touches on letter

    public static void TouchOnLetter(int letterIndex, bool locked)
    {
        var boolState = locked ? "locked" : "unlocked";

        var eventIdentifier = "Letters";
        // Russian uses the plain "Letters" event. Any other language appends an underscore and its
        // language string, and the value joins that string and the index with an underscore.
        if (AppStateProxy.CurrentLang != MageAppUILang.ru)
        {
            eventIdentifier += "_" + AppStateProxy.CurrentLangStr;
        }

        UnityAnalyticsWrapper.SendEvent(eventIdentifier, boolState, AppStateProxy.CurrentLangStr + "_" + letterIndex.ToString(), _logMessagesToConsole);
    }
    #endregion

    #region GameData Events

    public static void GameMode(string action)
    {
        UnityAnalyticsWrapper.SendEvent(_GAME_DATA_EVENT, "touch", action, _logMessagesToConsole);
    }

    public static void DrawPersStages(string stage)
    {
        UnityAnalyticsWrapper.SendEvent(_GAME_DATA_EVENT, "drawing_pers", stage, _logMessagesToConsole);
    }
    public static void DrawLetterStages(string stage)
    {
        UnityAnalyticsWrapper.SendEvent(_GAME_DATA_EVENT, "drawing_letter", stage, _logMessagesToConsole);
    }

    public static void GameStages(string stage, bool startFromPers)
    {
        // startFromPers routes the stage to the character-drawing event, otherwise to the
        // letter-drawing event.
        if (startFromPers)
        {
            DrawPersStages(stage);
        }
        else
        {
            DrawLetterStages(stage);
        }
    }

    public static void LetterRepeatsCounter(int number)
    {
        UnityAnalyticsWrapper.SendEvent(_GAME_DATA_EVENT, "repeats_letter", ConvertCounterToString(number), _logMessagesToConsole);
    }

    public static void DanceRepeatsCounter(int number)
    {
        UnityAnalyticsWrapper.SendEvent(_GAME_DATA_EVENT, "repeats_dance", ConvertCounterToString(number), _logMessagesToConsole);
    }

    static string ConvertCounterToString(int number)
    {
        string outcom = string.Empty;

        // Buckets counts into few values. Up to 8, including anything lower, is sent as the
        // number; 9 to 15 as "9-15"; above 15 as "15+". For example, 12 gives "9-15".
        if (number <= 8)
        {
            outcom = number.ToString();
        }
        else if (number <= 15)
        {
            outcom = "9-15";
        }
        else
        {
            outcom = "15+";
        }

        return outcom;
    }
    #endregion
}
