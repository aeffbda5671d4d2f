/*
 * Holds the UI section (language support, screen sleep, fixed Resources paths for texts, textures
 * and sounds) and the effect defaults section. The language state is split across a serialized
 * per-language flag map, a multi-language switch, a default language and a cached string form, and
 * the property setters keep these consistent. Capitalized path properties are obsolete aliases
 * that forward to the lowercase ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  // Класс, отвечающий за настройки UI
  [Serializable]
  public partial class UISettings {
    /// <summary>
    /// This is the expected number of entries in the language map. The supportedLang getter refills
    /// the map when it holds fewer entries, and the setter accepts only a map with exactly this
    /// many.
    /// </summary>
    const int langCount = 19;

    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppUILang, bool> _supportedLang;

    [InspectorComment(CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2"), InspectorRange(-2, 300)]
    public int sleepTimeout = -1;

    [SerializeField, InspectorHidePrimary]
    bool _isMultiLang = true;

    /// <summary>
    /// Setting true also forces the default language back to en and clears the cached string.
    /// Setting false leaves the current default as it is.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "!R")]
    public bool isMultiLang { get { return _isMultiLang; } private set { _isMultiLang = value; if(_isMultiLang) {_defaultLang = MageAppUILang.en; _defaultLangStr = string.Empty;} } }


    [SerializeField, InspectorHidePrimary]
    MageAppUILang _defaultLang = MageAppUILang.en;

    [ShowInInspector, InspectorComment(CommentType.None, "!R")]
    public MageAppUILang defaultLang {
      get {
        return _defaultLang;
      }

      // The cached string is cleared first, even if the value is then rejected. supportedLang is
      // read through its property, so a short map is refilled (with en set true) before the check.
      // With multi-language on and en supported, only en is accepted. With en unsupported, another
      // language is taken only if its flag is set. Rejections are logged with a time prefix. With
      // multi-language off, any value other than en is stored without a support check.
      private set {
        _defaultLangStr = string.Empty;
        if (_isMultiLang) {
          if (supportedLang[MageAppUILang.en]) {
            if (value == MageAppUILang.en ) {
              _defaultLang = value;
            }
            else {
              Debug.LogError("AppSettings:DefaultLang: '".AddTime() + value + "' no suppoerted value!");
            }

          }
          else if (value != MageAppUILang.en && supportedLang[value]) {
              _defaultLang = value;
            }
            else {
              Debug.LogError("AppSettings:DefaultLang: '".AddTime() + value + "' is not suppoerted lang!");
            }
        }
        else if (value != MageAppUILang.en) {
          _defaultLang = value;
        }
      }
    }

    string _defaultLangStr = string.Empty;
    /// <summary>
    /// The string form of defaultLang is computed on the first read after each reset. The
    /// defaultLang and isMultiLang setters reset it to empty.
    /// </summary>
    public string defaultLangStr { get { if (string.IsNullOrEmpty(_defaultLangStr)) _defaultLangStr = defaultLang.ConvertToString(); return _defaultLangStr; } }



    [ShowInInspector, InspectorShowIf("_isMultiLang")]
    public Dictionary<MageAppUILang, bool> supportedLang {
      get {
        // Example: a map saved with only en and de (2 < 19) gets every missing enum value added as
        // false, and en is then forced to true even if it was stored false. A map that already
        // holds 19 or more entries is returned untouched.
        if (_supportedLang == null || _supportedLang.Count < langCount) {
          if (_supportedLang == null) {
            _supportedLang = new Dictionary<MageAppUILang, bool>();
          }
          var vals = Enum.GetValues(typeof(MageAppUILang));

          foreach (MageAppUILang lang in vals) {
            if (!_supportedLang.ContainsKey(lang)) {
              _supportedLang.Add(lang, false);
            }
          }
          { // устанавливаем язык по умолчанию
            _supportedLang[MageAppUILang.en] = true;
          }
        }

        return _supportedLang;
      }
      private set {
        // A null or wrongly sized map is ignored, and the previous map stays.
        if (value != null && value.Count == langCount) {
          _supportedLang = value;
        }
      }
    }

    #region Настройка

    // ссылка на home
    [ShowInInspector, InspectorMargin(12), InspectorComment(CommentType.None, "Сайт: домашняя страница")]
    public string uriHome { get { return "http://www.kidsapps.example"; } }

    [Obsolete("AppSettings.UI.Nested.cs - use property uriHome")]
    public string UrlHome { get { return uriHome; } }


    // расположение папки с текстовыми объектами
    [ShowInInspector, InspectorComment(CommentType.None, "Путь к текстовым assets в Resources")]
    public string uriTexts { get { return "UI/Texts/"; } }

    [Obsolete("AppSettings.UI.Nested.cs - use property uriTexts")]
    public string UriTexts { get { return uriTexts; } }


    // расположение папки с текстурами
    [ShowInInspector, InspectorComment(CommentType.None, "Путь к текстурам в Resources")]
    public string uriTextures { get { return "UI/Textures/"; } }

    [Obsolete("AppSettings.UI.Nested.cs - use property uriTextures")]
    public string UriTextures { get { return uriTextures; } }


    // расположение папки со звуками
    [ShowInInspector, InspectorComment(CommentType.None, "Путь к звуковым эффектам в Resources")]
    public string uriSounds { get { return "UI/Sounds/"; } }
    [Obsolete("AppSettings.UI.Nested.cs - use property uriSounds")]
    public string UriSounds { get { return uriSounds; } }


    /// <summary>
    /// This field is not serialized, so it starts as "SingleClick". The setter falls back to that
    /// same name for null or empty input.
    /// </summary>
    [NonSerialized]
    string _clickName = "SingleClick";
    [ShowInInspector, InspectorComment(CommentType.None, "Имя аудиофайла клика")]
    public string clickName { get { return _clickName; } private set { if (!string.IsNullOrEmpty(value)) _clickName = value; else _clickName = "SingleClick"; } }

    /// <summary>
    /// Example: with the default click name this yields "UI/Sounds/SingleClick".
    /// </summary>
    [ShowInInspector]
    public string uriClick { get { return uriSounds + clickName; } }
    #endregion
  }


  [Serializable]
  public partial class EffectSettings {

    [InspectorTooltip("Параметры по умолчанию для ScreenFading")]
    public Mage.Effects.FadingParams fading;

    [InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
    public Mage.Effects.BackScreenParams parentalGateBackScreen;

    [InspectorTooltip("Параметры по умолчанию для фона затемнения банера Cross Promotion")]
    public Mage.Effects.BackScreenParams crossPromoBannerBackScreen;

  }
}
