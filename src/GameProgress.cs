/// <summary>
/// Tracks, per language, which letters are completed and which letter is current. Completion lives
/// in static bool arrays indexed by letter number minus one, and callers report letters through
/// RegisterLetterState. After as many in-range reports as the alphabet has letters, the language is
/// marked as gathered and FinishGettingLangProgressEvent fires. Only after that pass can completing
/// the last missing letter raise the one-shot CompletedLastLetter flag. The current letter index is
/// loaded per enabled language from local prefs and written back by SetCurrentLetterIndex; the
/// completion arrays are not persisted by this class.
/// </summary>
public static class GameProgress
{
    #region Properties

    private static readonly string _CURRENT_LETTER_INDEX_PREFS_KEY_PREFIX = "currentLetter_";

    private static readonly int _DEFAULT_LETTER_INDEX = 1;

    public static System.Action FinishGettingLangProgressEvent;


    /// <summary>
    /// Starts as none, so the first read of _CurrentLangProgress always loads the array for the
    /// active language.
    /// </summary>
    private static MageAppUILang _currentLang = MageAppUILang.none;
    /// <summary>
    /// Counts in-range RegisterLetterState calls. It is shared by all languages and reset to 0 each
    /// time it reaches the alphabet length.
    /// </summary>
    private static int _lettersCounter = 0;
    private static bool _completedLastLetter = false;

    public static bool IsEmpty
    {
        get
        {
            return _CurrentLangProgressCount == 0;
        }
    }
    public static bool CompletedLastLetter
    {
        get
        {
            // One-shot flag: the first read after it is set returns true and clears it, and later
            // reads return false.
            if (_completedLastLetter)
            {
                _completedLastLetter = false;
                return true;
            }
            return false;
        }
    }
    static System.Collections.Generic.Dictionary<MageAppUILang, bool> _getLangProgress;
    static System.Collections.Generic.Dictionary<MageAppUILang, bool> _GetLangProgress
    {
        get
        {
            if (_getLangProgress == null)
            {
                _getLangProgress = new System.Collections.Generic.Dictionary<MageAppUILang, bool>();
                // Only languages enabled in supportedLang get an entry, each starting as true,
                // which means its progress still has to be gathered.
                foreach (var item in AppSettings.instance.ui.supportedLang)
                {
                    if (item.Value == false) continue;
                    _getLangProgress.Add(item.Key, true);
                }
            }
            return _getLangProgress;
        }
    }
    public static bool NeedToGetLangProgress
    {
        get
        {
            // A language missing from the table, such as one not enabled, always counts as still
            // needing its progress.
            return !_GetLangProgress.ContainsKey(AppStateProxy.CurrentLang) || _GetLangProgress[AppStateProxy.CurrentLang];
        }
    }

    class LangProgress
    {
        public bool[] progressPerLetter;

        public LangProgress(MageAppUILang lang)
        {
            // The length equals the alphabet size clamped to 0..1000, and every letter starts as
            // not completed.
            progressPerLetter = new bool[UnityEngine.Mathf.Clamp(AlphabetsData.GetAlphabetLength(lang), 0, 1000)];
            for (int i = 0; i < progressPerLetter.Length; i++)
            {
                progressPerLetter[i] = false;
            }
        }
    }

    static System.Collections.Generic.Dictionary<MageAppUILang, LangProgress> _progressContainer;
    static System.Collections.Generic.Dictionary<MageAppUILang, LangProgress> _Progress
    {
        get
        {
            if (_progressContainer == null)
            {
                _progressContainer = new System.Collections.Generic.Dictionary<MageAppUILang, LangProgress>();
            }
            return _progressContainer;
        }
        set
        {
            _progressContainer = value;
        }
    }

    static bool[] _currentLangProgressContainer;
    static bool[] _CurrentLangProgress
    {
        get {
            if (_currentLang != AppStateProxy.CurrentLang) {
                _currentLang = AppStateProxy.CurrentLang;
                CheckLanguageProgressExistence(_currentLang);
                // Caches the same array stored in _Progress, so updates made through _Progress
                // show up here without reloading.
                _currentLangProgressContainer = _Progress[_currentLang].progressPerLetter;
            }
            return _currentLangProgressContainer;
        }
    }
    static int _CurrentLangProgressCount
    {
        get
        {
            int number = 0;
            foreach (var item in _CurrentLangProgress)
            {
                if (item)
                {
                    number++;
                }
            }

            return number;
        }
    }
    #endregion

    public static void RegisterLetterState(int letterNonZeroIndex, bool letterWasCompleted)
    {
        var currentLang = AppStateProxy.CurrentLang;

        // letterNonZeroIndex is 1-based. Zero, negatives and values past the alphabet return early
        // and do not count toward the gathering pass.
        if (letterNonZeroIndex <= 0 || letterNonZeroIndex > AlphabetsData.GetAlphabetLength(currentLang))
        {
            return;
        }
        if (letterWasCompleted)
        {
            CheckLanguageProgressExistence(currentLang);
            // Only a letter not yet completed can set the last-letter flag, so repeated reports of
            // one letter do nothing here.
            if (_Progress[currentLang].progressPerLetter[letterNonZeroIndex - 1] == false)
            {
                _Progress[currentLang].progressPerLetter[letterNonZeroIndex - 1] = true;

                // Raised only after the gathering pass, when this newly completed letter makes the
                // count equal the alphabet length, e.g. the 26th of 26 English letters.
                if (NeedToGetLangProgress == false && _CurrentLangProgressCount == AlphabetsData.AlphabetLength)
                {
                    _completedLastLetter = true;
                }
            }
        }

        // Every in-range call counts, completed or not. For English the 26th call resets the
        // counter, marks the language as gathered and fires the event, and this repeats every 26
        // calls.
        _lettersCounter++;
        if (_lettersCounter >= AlphabetsData.GetAlphabetLength(currentLang))
        {
            _lettersCounter = 0;
            FinishGettingLangProgress();
            if (FinishGettingLangProgressEvent != null)
            {
                FinishGettingLangProgressEvent();
            }
        }
    }

    public static bool GetLetterProgress(int letterNonZeroIndex)
    {
        var currentLang = AppStateProxy.CurrentLang;

        if (letterNonZeroIndex <= 0 || letterNonZeroIndex > AlphabetsData.GetAlphabetLength(currentLang))
        {
            return false;
        }

        CheckLanguageProgressExistence(currentLang);
        return _Progress[currentLang].progressPerLetter[letterNonZeroIndex - 1];
    }

    private static void FinishGettingLangProgress()
    {
        if (_GetLangProgress.ContainsKey(AppStateProxy.CurrentLang))
        {
            _GetLangProgress[AppStateProxy.CurrentLang] = false;
        }
        else
        {
            _GetLangProgress.Add(AppStateProxy.CurrentLang, false);
        }
    }

    private static void CheckLanguageProgressExistence(MageAppUILang lang)
    {
        if (!_Progress.ContainsKey(lang))
        {
            _Progress.Add(lang, new LangProgress(AppStateProxy.CurrentLang));
        }
    }

    #region CurrentLetterIndex

    private static System.Collections.Generic.Dictionary<MageAppUILang, int> _currentLetterIndexesContainer;
    static System.Collections.Generic.Dictionary<MageAppUILang, int> _CurrentLetterIndexes
    {
        get
        {
            if (_currentLetterIndexesContainer == null)
            {
                _currentLetterIndexesContainer = new System.Collections.Generic.Dictionary<MageAppUILang, int>();
                // Each enabled language's index is read from prefs under the key prefix plus its
                // enum name, defaulting to 1.
                foreach (var item in AppSettings.instance.ui.supportedLang)
                {
                    if (item.Value == false) continue;
                    _currentLetterIndexesContainer.Add(item.Key, MgLocalPrefsWrapper.GetInt(_CURRENT_LETTER_INDEX_PREFS_KEY_PREFIX + EnumTools.GetName<MageAppUILang>(item.Key), _DEFAULT_LETTER_INDEX, false));
                }
            }
            return _currentLetterIndexesContainer;
        }
    }

    public static int GetCurrentLetterIndex()
    {
        if (_CurrentLetterIndexes.ContainsKey(AppStateProxy.CurrentLang))
        {
            return _CurrentLetterIndexes[AppStateProxy.CurrentLang];
        }

        return _DEFAULT_LETTER_INDEX;
    }

    public static void SetCurrentLetterIndex(int newIndex)
    {
        var oldIndex = GetCurrentLetterIndex();
        if (oldIndex != newIndex)
        {
            // Reading through the property first ensures the backing dictionary exists before the
            // field is used directly below.
            if (_CurrentLetterIndexes.ContainsKey(AppStateProxy.CurrentLang))
            {
                _currentLetterIndexesContainer[AppStateProxy.CurrentLang] = newIndex;
            }
            else
            {
                _currentLetterIndexesContainer.Add(AppStateProxy.CurrentLang, newIndex);
            }
            // Prefs are written only when the index actually changes.
            MgLocalPrefsWrapper.SaveInt(_CURRENT_LETTER_INDEX_PREFS_KEY_PREFIX + AppStateProxy.CurrentLangStr, newIndex, false);
        }
    }
    #endregion
}
