/*
 * Builds, per UI language, a sorted list of distinct promo positions from a remote settings
 * string, and gives the cross-promotion manager a promo count for each enabled language.
 * ReadLocalData runs once per session. GetDataFromString parses the string, and
 * CheckPromoPositionsInGrid drops positions outside that language's grid. The counts are then
 * pushed and the current language's promo is loaded. GetPlaces reads the same dictionary and falls
 * back to the none entry for unlisted languages.
 */
using System.Collections.Generic;
using System.Linq;

using RENNOVIA.Services.CrossPromotion;


public static class AppLinksDLCControl
{
    private static bool _loadPlayerPrefs = true;

    /// <summary>
    /// Null until ReadLocalData runs; until then GetPlaces returns a new empty list.
    /// </summary>
    private static Dictionary<MageAppUILang, List<int>> _numberOfPlaces = null;

    public static List<int> GetPlaces(MageAppUILang lang)
    {
        if (_numberOfPlaces == null)
        {
            return new List<int>();
        }

        // Languages without their own entry use the none entry; if that is missing too, an empty
        // list is returned.
        MageAppUILang l = _numberOfPlaces.ContainsKey(lang) == true ? lang : MageAppUILang.none;

        if (_numberOfPlaces.ContainsKey(l) == false || _numberOfPlaces[l] == null)
        {
            return new List<int>();
        }

        // The stored list itself is returned, so a caller that modifies it changes the data for
        // later calls.
        return _numberOfPlaces[l];
    }

    public static void ReadLocalData()
    {
        if (!_loadPlayerPrefs)
        {
            return;
        }

        _loadPlayerPrefs = false;

        GetDataFromString();

        if (_numberOfPlaces == null || _numberOfPlaces.Count == 0)
        {
            return;
        }

        // Only languages flagged as supported, plus none, get a count; entries for other languages
        // are parsed but never pushed.
        foreach (KeyValuePair<MageAppUILang, bool> lang in AppSettings.instance.ui.supportedLang)
        {
            if (lang.Value == true || lang.Key == MageAppUILang.none)
            {
                if (_numberOfPlaces.ContainsKey(lang.Key) && _numberOfPlaces[lang.Key] != null)
                {
                    GlobalSingletonBehaviour<CrossManager>.instance.SetNumberOfPromosForLanguage(lang.Key, _numberOfPlaces[lang.Key].Count);
                }
            }
        }

        GlobalSingletonBehaviour<CrossManager>.instance.LoadPromoForCurrentLanguage();
    }

    private static void GetDataFromString()
    {
        _numberOfPlaces = new Dictionary<MageAppUILang, List<int>>();

        // Format: entries separated by '.', each "lang_pos_pos…". The default "none_1_10_24" gives
        // none → [1, 10, 24].
        string value = UnityEngine.RemoteSettings.GetString(RemoteSettingsWrapper.GetPlatformDependantKey("cp_placement"), "none_1_10_24");

        string[] array = value.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        foreach (var item in array)
        {
            if (!string.IsNullOrEmpty(item))
            {

                string[] innerArray = item.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (innerArray.Length > 0)
                {
                    try
                    {
                        // Enum.Parse throws on an unknown language name, and the empty catch then
                        // skips the whole entry.
                        MageAppUILang language = (MageAppUILang)System.Enum.Parse(typeof(MageAppUILang), innerArray[0]);
                        // If a language appears twice, the first entry wins and later ones are
                        // ignored.
                        if (_numberOfPlaces.ContainsKey(language) == false)
                        {
                            _numberOfPlaces.Add(language, new List<int>());

                            if (innerArray.Length > 1)
                            {
                                for (int i = 1; i < innerArray.Length; i++)
                                {
                                    int currentInt = -1;
                                    // On failure TryParse sets 0, not -1, so a non-numeric piece
                                    // adds 0; CheckPromoPositionsInGrid later removes it as ≤ 0.
                                    int.TryParse(innerArray[i], out currentInt);

                                    if (currentInt != -1)
                                    {
                                        _numberOfPlaces[language].Add(currentInt);
                                    }
                                }
                            }

                        }
                    }
                    catch
                    {
                    }
                }
            }

        }

        foreach (KeyValuePair<MageAppUILang, List<int>> item in _numberOfPlaces)
        {
            if (item.Value != null)
            {
                // Sorting and then taking Distinct gives an ascending unique list: "en_10_1_10" →
                // en [1, 10].
                item.Value.Sort();

                List<int> uniqueItems = new List<int>(item.Value.Distinct());
                item.Value.Clear();
                item.Value.AddRange(uniqueItems);

                CheckPromoPositionsInGrid(item.Key, item.Value);
            }
        }
    }

    private static void CheckPromoPositionsInGrid(MageAppUILang lang, List<int> places)
    {
        if (places == null || places.Count == 0)
        {
            return;
        }

        int numberOfPlaces = places.Count;

        int gridLength = AlphabetsData.GetAlphabetLength(lang);
        // The highest allowed position is the grid length plus the number of promos, since every
        // promo takes a cell. Example: 26 letters and 3 places → 29.
        int maxPosIndex = gridLength + places.Count;

        places.RemoveAll(item => item <= 0 || item > maxPosIndex);

        // Each removal lowers the limit, so the check repeats until nothing changes. Example with
        // 26 letters and [29, 50, 60]: limit 29 leaves [29], then limit 27 removes it, then the
        // empty list returns.
        if (places.Count != numberOfPlaces)
        {
            CheckPromoPositionsInGrid(lang, places);
        }
    }
}
