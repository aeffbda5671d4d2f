/*
 * Static lookups that turn a 1-based letter index into data from the current language's alphabet
 * in the AlphabetsData asset: the letter's display name, its scale, its character prefab name and
 * its voiceover settings. Each per-letter getter reads letters[letterIndex - 1] of
 * AlphabetsData.CurrentAlphabet. If that throws, for example on an index outside the alphabet, the
 * getter catches it, logs it only in debug builds and returns a neutral value. Voiceover settings
 * come from the letter's own newVoiceoverData when overwriteVoiceover is set, and otherwise from
 * the shared Perses entry for the letter's character. GetPersData makes that choice for a single
 * letter, and the two phrase pickers repeat it while scanning the whole alphabet.
 */
using UnityEngine;
using System.Collections.Generic;

// ПРИМЕЧАНИЕ: слегка некорректное название класса, не? Это не алфавитов (AlphabetsS) данные.
public static class Alphabets {

    /*
     * Информация по персонажам алфавита.
     * */

    static AlphabetsData _dataInstanceContainer;
	/// <summary>
	/// Caches the AlphabetsData singleton on first use, so later lookups skip its own lazy loading.
	/// </summary>
	static AlphabetsData _DataInstance {
		get {
            if (_dataInstanceContainer == null)
            {
                _dataInstanceContainer = AlphabetsData.instance;
            }
			return _dataInstanceContainer;
		}
	}

	/// <summary>
	/// Per-language pools of hint voiceover names. GetHintVoiceoverName draws from these pools and
	/// refills one only after it is empty.
	/// </summary>
	static Dictionary<MageAppUILang, List<string>> _hintVoiceovers = null;

	/// <summary>
	/// Попробовать безопастно получить название 'буквы' (она же индекс +1, или явно указанное название буквы).
	/// </summary>
	/// <returns>TryToGet letter data.</returns>
	/// <param name="letterIndex">Letter index.</param>
	public static string TryToGetUniversalLetter( int letterIndex ) {
		try {
			// letterIndex is 1-based, so index 1 reads letters[0]. An index of 0, or one past the
			// alphabet, throws and lands in the catch.
			AlphabetsData.LetterType letter = _DataInstance.CurrentAlphabet.letters [letterIndex - 1].letter;
			// Only entries tied to a real letter give a name, e.g. LetterType.B yields "B".
			// UseIndex entries fall through to the empty string.
			if (letter != AlphabetsData.LetterType.UseIndex) {
				return EnumTools.GetName( letter );
			}
		} catch (System.Exception e) {
			if (Debug.isDebugBuild) {
				Debug.Log("Caught exception while trying to get letter data for index = " 
					          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
					          + ": " + e.Message);
			}
		}
		return string.Empty;
	}

	public static string GetLetterName( int letterIndex ) {
		try {
			var letter = _DataInstance.CurrentAlphabet.letters [letterIndex - 1].letter;
			// Unlike TryToGetUniversalLetter, an index-only entry is named by its number, e.g.
			// index 5 gives "5".
			if (letter == AlphabetsData.LetterType.UseIndex) {
				return letterIndex.ToString();
			}
			return EnumTools.GetName( letter );
		} catch (System.Exception e) {
			if (Debug.isDebugBuild) {
				Debug.Log("Caught exception while trying to get letter data for index = " 
					          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
					          + ": " + e.Message);
			}
		}
		// Reached only after a caught exception, since both branches above return.
		return string.Empty;
	}

	public static Vector3 GetLetterLangScale( int letterIndex ) {
		try {
            // The stored 2D scale becomes a Vector3 with z fixed at 1. Any failure gives
            // Vector3.one, which means no scaling.
            Vector2 scale = _DataInstance.CurrentAlphabet.letters[letterIndex - 1].scale;
            return new Vector3(scale.x, scale.y, 1f);
        } catch (System.Exception e) {
			if (Debug.isDebugBuild) {
				Debug.Log("Caught exception while trying to get letter data for index = " 
					          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
					          + ": " + e.Message);
			}
		}
		return Vector3.one;
	}

    public static string GetPersPrefabName( int letterIndex )
    {
        try
        {
            var pers = _DataInstance.CurrentAlphabet.letters[letterIndex - 1].pers;
            // The prefab name always comes from the shared Perses table, even when the letter
            // overrides its voiceover data.
            return _DataInstance.Perses[pers].prefabName;
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caught exception while trying to get letter data for index = "
                          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
                          + ": " + e.Message);
            }
        }
        return string.Empty;
    }

    public static string GetPersAudioPrefix(int letterIndex)
    {
        try
        {
            // GetPersData returns null when its own lookup failed. This member access then throws,
            // and the catch turns that into an empty string.
            return GetPersData(letterIndex).voiceoverPrefix;
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caught exception while trying to get letter data for index = "
                          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
                          + ": " + e.Message);
            }
        }
        return string.Empty;
    }

    public static int GetLetterAudioIntroIndex(int letterIndex)
    {
        try
        {
            // Follows the same null path as GetPersAudioPrefix, and a failure gives 0.
            return GetPersData(letterIndex).drawLetterPhraseIndex;
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caught exception while trying to get letter data for index = "
                          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
                          + ": " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// Получить название аудио для руки с подсказкой.
    /// </summary>
    public static string GetHintVoiceoverName()
	{
		// Pools are keyed by the language at call time, so switching language keeps each
		// language's partly used pool.
		var curLang = AppStateProxy.CurrentLang;

		if (_hintVoiceovers == null) {
			_hintVoiceovers = new Dictionary<MageAppUILang, List<string>>();
		}
		if (_hintVoiceovers.ContainsKey (curLang) == false) {
			_hintVoiceovers.Add (curLang, new List<string> ());
		}
		// Covers a key that is present but mapped to null.
		if (_hintVoiceovers [curLang] == null) {
			_hintVoiceovers[ curLang ] = new List<string>();
		}

		// The pool is refilled only when exhausted. Together with the RemoveAt below, this hands
		// out every available name once, in random order, before any name repeats.
		if (_hintVoiceovers [curLang].Count == 0) {
			foreach (var letter in _DataInstance.CurrentAlphabet.letters) {
                int phraseId = 0;
                string prefix = string.Empty;

                if (letter.overwriteVoiceover)
                {
                    if (letter.newVoiceoverData.hasHintHandPhrase)
                    {
                        phraseId = letter.newVoiceoverData.hintHandPhraseIndex;
                        prefix = letter.newVoiceoverData.voiceoverPrefix;
                    }
                }
                else
                {
                    if (_DataInstance.Perses[letter.pers].hasHintHandPhrase)
                    {
                        phraseId = _DataInstance.Perses[letter.pers].hintHandPhraseIndex;
                        prefix = _DataInstance.Perses[letter.pers].voiceoverPrefix;
                    }
                }

                // Non-positive indices add nothing, including the -1 default of PersData and
                // letters whose flag is off.
                if (phraseId > 0)
                {
                    // One-digit indices are padded to two digits: prefix ZEBRA with index 7 gives
                    // ZEBRA_07, and with index 12 gives ZEBRA_12.
                    string id = phraseId >= 10 ? phraseId.ToString() : "0" + phraseId.ToString();
                    _hintVoiceovers[AppStateProxy.CurrentLang].Add(prefix + "_" + id);
                }
			}
		}

		// No letter has a hint phrase: there is no name to give.
		if (_hintVoiceovers [curLang].Count == 0) {
			return string.Empty;
		}
		// Random.Range with int arguments excludes the upper bound, so numIndex is always a valid
		// position.
		int numIndex = Random.Range(0, _hintVoiceovers [curLang].Count);
		string result = _hintVoiceovers[ curLang ][numIndex];
		// Removing the picked name keeps it from being given again until the pool is rebuilt.
		_hintVoiceovers[curLang].RemoveAt( numIndex );
		return result;
	}

    /// <summary>
    /// Получить персонажа и фразу про следующего персонажа из текущего алфавита.
    /// </summary>
    public static string CurrentLangPersWithNextPersPhrase
    {
        get
        {
            // The list is rebuilt on every read and nothing is removed from it, so consecutive
            // reads can return the same name, unlike GetHintVoiceoverName.
            var perses = new List<string>();
            foreach (var letter in _DataInstance.CurrentAlphabet.letters)
            {
                int phraseId = 0;
                string prefix = string.Empty;

                if (letter.overwriteVoiceover)
                {
                    if (letter.newVoiceoverData.hasNextLetterPhrase)
                    {
                        phraseId = letter.newVoiceoverData.nextLetterPhraseIndex;
                        prefix = letter.newVoiceoverData.voiceoverPrefix;
                    }
                }
                else
                {
                    if (_DataInstance.Perses[letter.pers].hasNextLetterPhrase)
                    {
                        phraseId = _DataInstance.Perses[letter.pers].nextLetterPhraseIndex;
                        prefix = _DataInstance.Perses[letter.pers].voiceoverPrefix;
                    }
                }

                if (phraseId > 0)
                {
                    // Uses the same two-digit padding as the hint names, e.g. index 3 gives
                    // prefix_03.
                    string id = phraseId >= 10 ? phraseId.ToString() : "0" + phraseId.ToString();
                    perses.Add(prefix + "_" + id);
                }
            }
            // Empty when no letter in the current alphabet has a next-letter phrase.
            return perses.Count > 0 ? perses[Random.Range(0, perses.Count)] : string.Empty;
        }
    }

    /// <summary>
    /// Picks the voiceover settings for one letter: its own newVoiceoverData when
    /// overwriteVoiceover is set, otherwise the Perses entry of its character. Returns null, the
    /// default, if the lookup throws, for example on an out-of-range index.
    /// </summary>
    static AlphabetsData.PersData GetPersData(int letterIndex)
    {
        var newVoiceoverContainer = default(AlphabetsData.LetterData);
        var perseData = default(AlphabetsData.PersData);
        
        try
        {
            newVoiceoverContainer = _DataInstance.CurrentAlphabet.letters[letterIndex - 1];

            if (newVoiceoverContainer.overwriteVoiceover)
            {
                perseData = newVoiceoverContainer.newVoiceoverData;
            }
            else
            {
                var pers = _DataInstance.CurrentAlphabet.letters[letterIndex - 1].pers;
                perseData = _DataInstance.Perses[pers];
            }
            
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Caught exception while trying to get letter data for index = "
                          + letterIndex + ", lang = " + AppStateProxy.CurrentLang
                          + ": " + e.Message);
            }
        }

        return perseData;
    }
}
