/*
 * ScriptableObject asset holding per-language alphabet layouts and a table of character settings.
 * It is loaded once through the static instance property and read by the Alphabets helpers. Each
 * alphabet is a LanguageAlphabet whose letters array is sized by GetAlphabetLength (33 for
 * Russian, 26 otherwise); RefreshAlphabet fills its empty slots with defaults. Each LetterData
 * names a LetterType, a Pers character and optional voiceover overrides. The Perses dictionary
 * maps Pers values to PersData, and its getter adds default entries whenever the dictionary's size
 * differs from the number of Pers values.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

/// <summary>
/// Алфавиты - кастомные данные для персонажей.
/// </summary>
public class AlphabetsData : BaseScriptableObject<FullSerializerSerializer> {

    #region Consts And Instance

    /// <summary>
    /// Cached asset. The getter loads it through MgUnityHelper.CreateFromResources on first access,
    /// or whenever the cached reference compares equal to null.
    /// </summary>
    static AlphabetsData _instance;
	public static AlphabetsData instance {
		get {
            if (_instance == null)
            {
                _instance = MgUnityHelper.CreateFromResources<AlphabetsData>("LangData/", "AlphabetsData", ".asset");
            }
			return _instance;
		}
	}

    public static int GetAlphabetLength(MageAppUILang lang)
    {
        // Any language other than ru, including none, is treated as a 26-letter alphabet.
        // LanguageAlphabet, GameProgress and Alphabets all size or bound their data with this
        // value.
        switch (lang)
        {
            case MageAppUILang.ru:
                return 33;
            default:
                return 26;
        }
    }
    
    public static int AlphabetLength
    {
        get
        {
            // Reads the current language on each access, so the value follows language changes.
            return GetAlphabetLength(AppStateProxy.CurrentLang);
        }
    }

    public LanguageAlphabet CurrentAlphabet
    {
        get
        {
            // Mirrors GetAlphabetLength: ru maps to the Russian alphabet, and every other language
            // maps to the English one.
            switch (AppStateProxy.CurrentLang)
            {
                case MageAppUILang.ru:
                    return RuAlphabet;
                default:
                    return EnAlphabet;
            }
        }
    }

    /// <summary>
    /// Keys of the Perses table and the type of LetterData.pers. A newly added value gets a default
    /// PersData the next time Perses is read.
    /// </summary>
    public enum Pers
    {
        AKULA, BABOCHKA, VERTOLYOT, GRUZOVIK, DINOZAVR, ENOT, EZZ, BUG, KROLIK, INDYUK, YOG, KOSHKA, LYAGUSHKA, MASHINKA,
        NOSOROG, OVECHKA, PAROVOZ, RAKETA, SVINKA, TUCHKA, ULITKA, FILIN, HAMSTER, CVETOK, CHEREPAHA, SOBACHKA, PODJOMNIY_KRAN,
        MYSHKA, LOSS, EXCAVATOR, YULA, YAHTA,
        // en
        AIRPLANE, DONKEY, ELEPHANT, GIRAFFE, ICE_CREAM, JELLYFISH, KITTEN, LION, NEST, QUEEN_BEE, UNICORN,
        VAN, WHALE, XYLOPHONE, ZEBRA
    }

    [System.Serializable]
    public class PersData
    {
        /// <summary>
        /// Name of the character's prefab, returned by Alphabets.GetPersPrefabName.
        /// </summary>
        public string prefabName;

        // При виспер выключении активируется этот аудио префикс
        public string voiceoverPrefix;
        // При виспер выключении активируется фраза персонажа (значение фразы)
        public int drawLetterPhraseIndex;

        // Возможность обозначить есть ли фраза подсказки (индекс)
        public bool hasHintHandPhrase;
        // При виспер выключении активируется фраза для руки с подсказкой (значение фразы)
        [InspectorShowIf("hasHintHandPhrase")]
        public int hintHandPhraseIndex;

        /// <summary>
        /// Gates nextLetterPhraseIndex the same way hasHintHandPhrase gates the hint index. The
        /// Alphabets phrase pickers skip the index when the flag is off.
        /// </summary>
        public bool hasNextLetterPhrase;
        [InspectorShowIf("hasNextLetterPhrase")]
        public int nextLetterPhraseIndex;

        /// <summary>
        /// Used for LetterData.newVoiceoverData. Starts with empty names, intro phrase 10 and no
        /// hint or next-letter phrase; the -1 indices are ignored by the pickers.
        /// </summary>
        public PersData()
        {
            prefabName = string.Empty;
            voiceoverPrefix = string.Empty;
            drawLetterPhraseIndex = 10;
            hasHintHandPhrase = false;
            hintHandPhraseIndex = -1;
            hasNextLetterPhrase = false;
            nextLetterPhraseIndex = -1;
        }

        /// <summary>
        /// Used when Perses adds a missing character. Both the prefab name and the voiceover prefix
        /// start as the enum name, e.g. ZEBRA.
        /// </summary>
        public PersData(string persName)
        {
            prefabName = persName;
            voiceoverPrefix = persName;
            drawLetterPhraseIndex = 10;
            hasHintHandPhrase = false;
            hintHandPhraseIndex = -1;
            hasNextLetterPhrase = false;
            nextLetterPhraseIndex = -1;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Serialized backing fields. The properties below lazily create or complete them.
    /// </summary>
    [SerializeField, InspectorHidePrimary]
    Dictionary<Pers, PersData> _persesContainer;

    [SerializeField, InspectorHidePrimary]
    LanguageAlphabet _ruAlphabetContainer;

    [SerializeField, InspectorHidePrimary]
    LanguageAlphabet _enAlphabetContainer;

	/// <summary>
	/// Информация о персонажах приложения.
	/// </summary>
	[InspectorCategory("Perses")]
	[InspectorHeader("Словарь с информацией по персонажам приложения.")]
	[InspectorComment("Список персонажей изменяется через скрипт")]
    [InspectorMargin(20)]
	[InspectorCollectionRotorzFlags(DisableReordering=true, HideAddButton=true, HideRemoveButtons=true, ShowIndices=false)]
	[InspectorCollectionPager(500)]
	[ShowInInspector]
    [InspectorOrder(1000)]
    public Dictionary<Pers, PersData> Perses {
		get {
			// Refreshes when the table is missing or its size differs from the number of Pers
			// values, so the table grows along with the enum.
			if (_persesContainer == null || _persesContainer.Count != EnumTools.GetValuesCount<Pers>()) {
				RefreshPersesDictionary();
			}
			return _persesContainer;
		}
		set {
			_persesContainer = value;
		}
	}

    [InspectorCategory("Perses")]
    [InspectorButton]
    void Names()
    {
        // Inspector button that resets each prefab name to its key's enum name. It reads the
        // backing field directly, so the table must already exist.
        foreach (var item in _persesContainer)
        {
            item.Value.prefabName = EnumTools.GetName(item.Key);
        }
    }

    [InspectorOrder(0)]
    [InspectorHeader("Русский алфавит.")]
    [InspectorComment("Индексы начинаются с 0. Количество букв указывается в скрипте.")]
    [InspectorMargin(20)]
    [InspectorCategory("RU")]
    [ShowInInspector]
    LanguageAlphabet RuAlphabet
    {
        get
        {
            // Creates the alphabet on first access. A serialized alphabet whose letters array is
            // not null is returned without a refresh, so its stored length is kept.
            if (_ruAlphabetContainer == null)
            {
                _ruAlphabetContainer = new LanguageAlphabet(MageAppUILang.ru);
            }
            if (_ruAlphabetContainer.letters == null)
            {
                _ruAlphabetContainer.RefreshAlphabet(MageAppUILang.ru);
            }
            return _ruAlphabetContainer;
        }
        set
        {
            _ruAlphabetContainer = value;
        }
    }

    [InspectorOrder(0)]
    [InspectorHeader("Английский алфавит.")]
    [InspectorComment("Индексы начинаются с 0. Количество букв указывается в скрипте.")]
    [InspectorMargin(20)]
    [InspectorCategory("EN")]
    [ShowInInspector]
    LanguageAlphabet EnAlphabet
    {
        get
        {
            // Same lazy setup as RuAlphabet, but for English.
            if (_enAlphabetContainer == null)
            {
                _enAlphabetContainer = new LanguageAlphabet(MageAppUILang.en);
            }
            if (_enAlphabetContainer.letters == null)
            {
                _enAlphabetContainer.RefreshAlphabet(MageAppUILang.en);
            }
            return _enAlphabetContainer;
        }
        set
        {
            _enAlphabetContainer = value;
        }
    }

    /// <summary>
    /// Only adds missing keys, each with a PersData built from the enum name. Existing entries and
    /// their edits are kept, and no key is removed here.
    /// </summary>
    void RefreshPersesDictionary() {
		var values = EnumTools.GetValues<Pers>();

		if (_persesContainer == null) {
			_persesContainer = new Dictionary<Pers, PersData>();
		}

		foreach (var value in values) {
			if (_persesContainer.ContainsKey(value) == false) {
				_persesContainer.Add(value, new PersData(EnumTools.GetName(value)));
			}
		}
    }
   
    #endregion

    // (!) Для не-спрайт букв можно будет задать масштаб

    public enum LetterType
    {
		/// <summary>
		/// UseIndex marks a slot without a letter glyph. A to Z follow it, so A is 1 and Z is 26.
		/// </summary>
		UseIndex = 0,
		A, B, C,
		D, E, F,
		G, H, I,
		J, K, L,
		M, N, O,
		P, Q, R,
		S, T, U,
		V, W, X,
		Y, Z
	}
    
    [System.Serializable]
    public class LetterData
    {
        /// <summary>
        /// Scale and the contour flag are shown in the inspector only for entries with a real
        /// letter.
        /// </summary>
        [InspectorShowIf("_IsLetterUniversal")]
        public Vector2 scale;

        [InspectorShowIf("_IsLetterUniversal")]
        public bool loadContourLetterByIndex;

        public LetterType letter;
        public Pers pers;

        public bool overwriteVoiceover;
        [InspectorShowIf("overwriteVoiceover")]
        public AlphabetsData.PersData newVoiceoverData;

        bool _IsLetterUniversal
        {
            get
            {
                return letter != LetterType.UseIndex;
            }
        }

        public LetterData(LetterType letterType)
        {
            letter = letterType;
            scale = Vector2.one;
            loadContourLetterByIndex = false;
            // New slots use the AIRPLANE character until edited.
            pers = Pers.AIRPLANE;

            overwriteVoiceover = false;
            newVoiceoverData = new PersData();
        }
    }

    public class LanguageAlphabet
    {
        [InspectorCollectionRotorzFlags(DisableReordering = true, HideAddButton = true, HideRemoveButtons = true, ShowIndices = true)]
        [InspectorCollectionPager(500)]
        public LetterData[] letters;
        
        public LanguageAlphabet(MageAppUILang lang)
        {
            RefreshAlphabet(lang);
        }

        /// <summary>
        /// Brings letters to the alphabet length and fills empty slots, keeping every existing
        /// entry that still fits.
        /// </summary>
        public void RefreshAlphabet(MageAppUILang lang)
        {
            var alphabetLength = AlphabetsData.GetAlphabetLength(lang);
            if (letters == null)
            {
                letters = new LetterData[alphabetLength];
            }

            // Resizing keeps the leading entries. Growing from 26 to 33 copies all 26 and leaves 7
            // null slots for the fill below; shrinking to 26 drops entries 27 onward.
            if (letters.Length != alphabetLength)
            {
                var old = letters;
                letters = new LetterData[alphabetLength];

                for (int i = 0; i < Mathf.Min(old.Length, alphabetLength); i++)
                {
                    letters[i] = old[i];
                }
            }

            switch (lang)
            {
                case MageAppUILang.ru:
                    {
                        // Russian slots get UseIndex entries, so their names come from the index.
                        for (int i = 0; i < letters.Length; i++)
                        {
                            if (letters[i] == null)
                            {
                                letters[i] = new LetterData(LetterType.UseIndex);
                            }
                        }
                    }
                    break;

                default:
                    {
                        var enumValues = EnumTools.GetValues<LetterType>();
                        // Slot i takes the enum value after position i, so with UseIndex listed
                        // first, slot 0 gets A and slot 25 gets Z. The second bound keeps i + 1
                        // inside the value array.
                        for (int i = 0; i < letters.Length && i < enumValues.Length - 1; i++)
                        {
                            if (letters[i] == null)
                            {
                                letters[i] = new LetterData(enumValues[i+1]);
                            }
                        }
                    }
                    break;
            }
            
        }
    }
}
