/*
 * Defines AppSettings as a lazily loaded singleton asset together with the nested sections it is
 * built from. The instance getter loads a platform-specific asset from Resources on first use and
 * creates an empty instance if loading throws. Most per-build values live in dictionaries keyed by
 * MageAppType, and AppInformation's activeAppType selects the entry that properties read and
 * write. A bundle identifier joins a per-type prefix and a per-type short id. The production-build
 * switch in CustomDLCSettings clears test flags in several sections through the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using MgCommonUtils = MageCommonTools.MgCommonTools;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  private const string appConfigFolderPath = "Assets/AppConfig/";
  private const string assetName = "AppSettings";


  private const string subPath = "Settings/";
  /// <summary>
  /// This pattern matches strings made only of digits and dots, such as 1.0.0.0. It does not check
  /// the number of components or where the dots fall.
  /// </summary>
  private const string bundleVersionPattern = @"^([\d\.]+)$";
  /// <summary>
  /// This is PrjSettings.GetAssetNameToActivePlatform applied to an empty base name.
  /// </summary>
  private static string assetNameSuffix { get { return PrjSettings.GetAssetNameToActivePlatform(string.Empty); } }
  /// <summary>
  /// This is the name the singleton is loaded under. It is derived from "AppSettings" for the
  /// active platform, so each platform can have its own asset.
  /// </summary>
  public static string assetFullName { get { return PrjSettings.GetAssetNameToActivePlatform(assetName); } }

  // singleton
  private static AppSettings _instance;

  /// <summary>
  /// The asset is loaded from Resources under "Settings/" with the platform-specific name and the
  /// ".asset" extension. If the load throws, a blank in-memory instance is used instead. If the
  /// load returns null without throwing, null is returned and the load is retried on the next
  /// access. Unity's overloaded null check also treats a destroyed asset as null, which triggers a
  /// reload.
  /// </summary>
  public static AppSettings instance {
    get {
      try {
        if (_instance == null) {
          _instance = MgUnityHelper.CreateFromResources<AppSettings>(subPath, assetFullName, ".asset");
        }
      }
      catch {
        _instance = ScriptableObject.CreateInstance<AppSettings>();
      }
      return _instance;
    }
  }
  #region Структуры настроек

  [Serializable]
  public partial class PromoSettings {
    /// <summary>
    /// Orders 1.4 and 1.5 place the prefab defaults after bannerUiViewMode (1.2) and
    /// useDefaultUIContainerForBanner (1.25). The two delays at 0.2 and 0.3 come first.
    /// </summary>
    [InspectorOrder(1.4), ShowInInspector]
    [InspectorMargin(20)]
    [InspectorCollapsedFoldout]
    [InspectorComment(CommentType.None, "Настройки поведения иконки по умолчанию")]
    public PromoPrefabSettings defaultIconSettings;

    [InspectorOrder(1.5), ShowInInspector]
    [InspectorMargin(20)]
    [InspectorCollapsedFoldout]
    [InspectorComment(CommentType.None, "Настройки поведения баннера по умолчанию")]
    public PromoPrefabSettings defaultBannerSettings;

    [InspectorOrder(0.2), ShowInInspector]
    [InspectorMargin(10)]
    [InspectorComment(CommentType.None, "(сек) Время ожидания перед загрузкой бандлов нового языка.")]
    public float loadNewLangDelay = 10;

    [InspectorOrder(0.3), ShowInInspector]
    [InspectorMargin(10)]
    [InspectorComment(CommentType.None, "(сек) Время ожидания перед удалением неиспользуемых бандлов.")]
    public float unloadUnusedPromoDelay = 20;

    [ShowInInspector, InspectorOrder(1.2)]
    [InspectorMargin(10)]
    [InspectorComment(CommentType.None, "Тип баннера в системе менюшек.")]
    public MageAppUIViewMode bannerUiViewMode = MageAppUIViewMode.CrossPromotionView;

    [ShowInInspector, InspectorOrder(1.25)]
    [InspectorMargin(10)]
    [InspectorComment(CommentType.None, "Использовать стандартный UI Container для баннеров.")]
    public bool useDefaultUIContainerForBanner = true;

    /// <summary>
    /// This class bundles the defaults for animation, scaling and button press effects. Icons and
    /// banners each get their own copy.
    /// </summary>
    [System.Serializable]
    public class PromoPrefabSettings {
      [ShowInInspector]
      [InspectorMargin(20)]
      [InspectorComment(CommentType.None, "Настройки анимации префаба по умолчанию.")]
      public PromoPrefabAnimationSettings animation;

      [ShowInInspector]
      [InspectorMargin(20)]
      [InspectorComment(CommentType.None, "Настройки масштабирования префаба по умолчанию.")]
      public RENNOVIA.Services.CrossPromotion.PromoPrefabScalingSettings scaling;

      [ShowInInspector]
      [InspectorMargin(20)]
      [InspectorComment(CommentType.None, "Параметры эффекта нажатия на управляющие кнопки.")]
      public RENNOVIA.Services.CrossPromotion.PromoPrefabTouchSettings button;
    }

    [System.Serializable]
    public class PromoPrefabAnimationSettings {
      [ShowInInspector, InspectorTooltip("Автоматический запуск стартовой анимации.")]
      public bool autoIntro = true;

      [ShowInInspector, InspectorTooltip("Автоматический запуск фоновой анимации.")]
      public bool autoBackground = true;

      /// <summary>
      /// The two delays are shown only while autoBackground is on. Together they bound the wait
      /// between background animation runs, which is 2 to 5 seconds by default.
      /// </summary>
      [InspectorShowIf("autoBackground"), InspectorTooltip("Минимальная задержка между запусками фоновой анимации.")]
      public float minDelay = 2f;

      [InspectorShowIf("autoBackground"), InspectorTooltip("Максимальная задержка между запусками фоновой анимации.")]
      public float maxDelay = 5f;
    }
  }

  [Serializable]
  public partial class AppInformation {

    // основная информация о приложении
    [SerializeField, InspectorHidePrimary, InspectorOrder(1.1)]
    Dictionary<MageAppType, string> _productNames;

    /// <summary>
    /// The company name is a fixed string, unlike the product name, which is stored per app type.
    /// </summary>
    [ShowInInspector]
    [InspectorOrder(1.1)]
    public string companyName { get { return "Beldero Telrirex Ltd."; } }

    // основная информация о приложении
    [ShowInInspector, InspectorOrder(1.11)]
    public string productName {
      // The map is created on demand, so an asset with no saved names still works. The getter
      // reads the entry for _activeAppType through SafeGet, with "dummy" as the fallback argument.
      get {
        if (_productNames == null) {
          _productNames = new Dictionary<MageAppType, string>();
        }
        return _productNames.SafeGet(_activeAppType, "dummy");
      }
      // The setter writes only the active app type's entry. After activeAppType changes, a
      // separately stored name is shown.
      set {
        if (_productNames == null) {
          _productNames = new Dictionary<MageAppType, string>();
        }
        _productNames.SafeSet(_activeAppType, value);
      }
    }

    /// <summary>
    /// This value selects the entry used by the per-type properties in this section: product name,
    /// bundle version, short and prefix ids, Google values and split binary. The top-level pns
    /// property also uses it. The default is paid.
    /// </summary>
    [SerializeField, InspectorHidePrimary, InspectorOrder(1.2)]
    MageAppType _activeAppType = MageAppType.paid;
    [ShowInInspector, InspectorMargin(12), InspectorOrder(1.21)]
    public MageAppType activeAppType { get {return _activeAppType;} private set {_activeAppType = value;} }

    // Версии бандлов
    [SerializeField, InspectorHidePrimary, InspectorOrder(1.3)]
    Dictionary<MageAppType, string> _bundleVersions;

    System.Version GetVersion(string ver) {return MgCommonUtils.GetAppVersion(ver);}
    int GetBundleCode(System.Version version) {return MgCommonUtils.GetAppBundleCode(version);}
    public int assetBundleCode {
      get {
        if (_bundleVersions == null) {
          _bundleVersions = new Dictionary<MageAppType, string>();
        }
        return MgCommonUtils.GetAssetBundleCode(
          GetVersion(
            _bundleVersions.SafeGet(_activeAppType, "1.0.0.0")
            )
        );
      }
    }

    [ShowInInspector, InspectorOrder(1.31)]
    public string bundleVersion {
      get {
        if (_bundleVersions == null) {
          _bundleVersions = new Dictionary<MageAppType, string>();
        }
        // The fallback matches the one used by assetBundleCode, so both report the same version
        // when no entry exists.
        return _bundleVersions.SafeGet(_activeAppType, "1.0.0.0");
      }
      private set {
        if (_bundleVersions == null) {
          _bundleVersions = new Dictionary<MageAppType, string>();
        }
        // The input is parsed and rebuilt from the Version's Major, Minor, Build and Revision. The
        // stored string therefore always has four dot-separated parts taken from the parsed value,
        // not the raw input.
        var version = GetVersion(value);
        string strVer = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + "." + version.Revision.ToString();
        _bundleVersions.SafeSet(_activeAppType, strVer);
        }
      }
    
    /// <summary>
    /// The new version goes through the private bundleVersion setter, so it gets the same four-part
    /// rewrite and is stored under the active app type.
    /// </summary>
    public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true) {
      bundleVersion = newVersion;
    }

    [SerializeField, InspectorHidePrimary, InspectorOrder(2.1)]
    bool _prerenderedIcon = true;

    [ShowInInspector, InspectorOrder(2.11), InspectorDivider, InspectorMargin(12)]
    public bool prerenderedIcon { get { return _prerenderedIcon; } private set { _prerenderedIcon = value; } }

    [ShowInInspector, InspectorOrder(2.21)]
    public MageAppCategory productCategory {get {return _productCategory;} private set {_productCategory = value;}}
    [SerializeField, InspectorHidePrimary, InspectorOrder(2.2)]
    MageAppCategory _productCategory;



    // короткий bundle ид (без префикса)
    [SerializeField, InspectorHidePrimary, InspectorOrder(2.3)]
    Dictionary<MageAppType, string> _shortBundleIds;

    [SerializeField, InspectorHidePrimary, InspectorOrder(2.35)]
    Dictionary<MageAppType, string> _prefixBundleId;

    /// <summary>
    /// Both id properties index their dictionaries directly. A missing key throws
    /// KeyNotFoundException, and a null map throws NullReferenceException. Nothing here creates
    /// them lazily.
    /// </summary>
    [ShowInInspector, InspectorOrder(2.31), InspectorDivider, InspectorMargin(8)]
    public string shortBundleId { get { return _shortBundleIds[_activeAppType]; } private set { _shortBundleIds[_activeAppType] = value; } }
    [ShowInInspector, InspectorOrder(2.36)]
    public string prefixBundleId { get { return _prefixBundleId[activeAppType]; } private set { _prefixBundleId[activeAppType] = value; } }

    /// <summary>
    /// This method replaces the short-id map with placeholder entries for freemium, paid and free,
    /// each being "dummy" followed by the type's string form. The full-version, lite-version,
    /// GetShortBundleId and IsCurrentAppProduct accessors call it when the map is null.
    /// </summary>
    void __InitShortBundlesId() {
      _shortBundleIds = new Dictionary<MageAppType, string> {
        { MageAppType.freemium, "dummy"+MageAppType.freemium.ConvertToString()},
        { MageAppType.paid, "dummy"+MageAppType.paid.ConvertToString()},
        { MageAppType.free, "dummy"+MageAppType.free.ConvertToString()}
      };
    }

    /// <summary>
    /// The prefix is read by direct indexing, with none of the null or missing-key guards used for
    /// short ids.
    /// </summary>
    public string GetPrefixBundleId(MageAppType appType) {
      return _prefixBundleId[appType];
    }

    public string GetLowerInvariantPrefixBundleId() {
      return _prefixBundleId[activeAppType].ToLowerInvariant();    
    }

    // иден приложения
    [ShowInInspector]
    [InspectorHeader("Application Bundle Identifier:")]
    [InspectorOrder(2.4), InspectorDivider, InspectorIndent, InspectorMargin(12), InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId"), NotSerialized]
    public string bundleIdentifier { 
      // Example: with prefix "a.b" and short id "game", this gives "a.b.game". With an empty short
      // id, it gives the wildcard form "a.b.*".
      get { 
        string suffix = shortBundleId;
        return string.IsNullOrEmpty(suffix) ? prefixBundleId + ".*" : prefixBundleId + "." + suffix;
      }
    }
   
    [ShowInInspector, InspectorOrder(2.425), NotSerialized, InspectorHeader("Application tag"), InspectorIndent]
    public string appTag { get { return _appTag; } private set {_appTag = value;}}
    [SerializeField, InspectorOrder(2.42), InspectorHidePrimary]
    string _appTag;
    /// <summary>
    /// The tag can be written only once. An empty argument is ignored, and so is any call made
    /// after a non-empty tag is stored.
    /// </summary>
    public void UpdateAppTag(string tag) {
      if (string.IsNullOrEmpty(tag) || !string.IsNullOrEmpty(_appTag)) {
        return; // this action - FORBIDDEN
      }
      _appTag = tag;
    }
    #region Методы app bundle id

    /// <summary>
    /// This uses the same rule as bundleIdentifier for any app type. A null short-id map, a missing
    /// entry or an empty entry all produce "prefix.*". The prefix lookup itself is not guarded.
    /// </summary>
    public string GetBundleIdentifier(MageAppType appType) {
      if (_shortBundleIds == null) {
        return GetPrefixBundleId(appType) + ".*"; 
      }

      string suffix = _shortBundleIds.SafeGet(appType, string.Empty);
      return string.IsNullOrEmpty(suffix) ? GetPrefixBundleId(appType) + ".*" : GetPrefixBundleId(appType) + "." + suffix;
    }
    #endregion

    [SerializeField, InspectorOrder(3.1), InspectorHidePrimary]
    Dictionary<MageAppType, string> _appIds;

    // имя активного приложения
    string _activeAppTypeStr;


    #region app id
    // иден приложения
    [ShowInInspector]
    [InspectorOrder(3.11), InspectorHeader("Application ID:"), InspectorMargin(12), InspectorTooltip("App ID приложения используется при поиске в AppStore, etc."), InspectorDivider, InspectorIndent]
    public string appId { 
      // The app id and the URL scheme below are the active bundleIdentifier, recomputed on each
      // read.
      get {
        return bundleIdentifier;
      } 
      private set {} 
    }
    public string appUrlScheme { 
      get { return appId;}
    }
    /// <summary>
    /// The string form of _activeAppType is computed once on first read and then returned from the
    /// cache.
    /// </summary>
    public string activeAppTypeStr {
      get {
        if (_activeAppTypeStr == null) {
          _activeAppTypeStr = _activeAppType.ConvertToString();
        }
        return _activeAppTypeStr;
      }
    }
    #endregion app id

    //связка двух(лайт+полная) версий в одну
    // использовать модель лайт-полная
    [SerializeField, InspectorHidePrimary, InspectorOrder(3.15)]
    bool _usingLiteFullModel = true;

    [ShowInInspector, InspectorOrder(3.16), InspectorMargin(12), InspectorDivider, InspectorIndent, InspectorName("Using Lite-Full Model")]
    public bool usingLiteFullModel {get {return _usingLiteFullModel;} private set {_usingLiteFullModel = value;}}
    /// <summary>
    /// Отслеживать наличия полной версии
    /// </summary>
    [SerializeField, InspectorHidePrimary, InspectorOrder(3.17)]
    bool _trackFullVersion;

    [ShowInInspector, InspectorOrder(3.18), InspectorMargin(12), InspectorHeader("Отслеживать наличие полной врсии на устройстве"), InspectorIndent, InspectorShowIf("usingLiteFullModel")]
    public bool trackFullVersion {
      get {
        // The flag reads true only when it is stored as set, the lite-full model is on and the
        // active type is not paid. The setter stores the same conjunction, so tracking cannot be
        // switched on for a paid build or with the model off.
        return _trackFullVersion && _usingLiteFullModel && (_activeAppType != MageAppType.paid);
      }
      private set {
        _trackFullVersion = value && _usingLiteFullModel && (_activeAppType != MageAppType.paid);
      }
    }
    #region app id
    // иден приложения
    [ShowInInspector]
    [InspectorMargin(12), InspectorIndent, InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!"), InspectorOrder(3.2),InspectorComment(CommentType.Warning, "App ID полной версии приложения!"), InspectorShowIf("usingLiteFullModel")]
    public string fullVersionAppId { 
      get {
        // The paid identifier is chosen unless the lite-full model is off and the active type is
        // freemium, in which case the freemium identifier is used. Example: model on and type free
        // gives paid; model off and type freemium gives freemium.
        return usingLiteFullModel || activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.paid) : GetBundleIdentifier(MageAppType.freemium);
      } 
      private set {} 
    }
    [ShowInInspector, InspectorOrder(3.21) , InspectorIndent, InspectorComment(CommentType.Warning, "App ID лайт версии приложения!"), InspectorShowIf("usingLiteFullModel"), InspectorMargin(12) ]
    public string liteVersionAppId {
      get {
        // The free identifier is used unless the active type is freemium, which makes the lite id
        // the freemium identifier.
        return activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.free) : GetBundleIdentifier(MageAppType.freemium); 
      }
      private set {

      }
    }
    /// <summary>
    /// This converts the paid edition's identifier into a store address through
    /// MgCommonUtils.GetAppStoreUri. It does not depend on the lite-full selection rules.
    /// </summary>
    public string GetFullVersionUri() {
      return MgCommonUtils.GetAppStoreUri(GetBundleIdentifier(MageAppType.paid));
    }

    [NonSerialized]
    string _fullVersionAppUrlScheme = string.Empty;
    [NotSerialized]
    public string fullVersionAppUrlScheme { 
      get { 
        // This is a non-serialized cache of fullVersionAppId filled on the first read. An empty
        // cached value is recomputed on the next read.
        if (string.IsNullOrEmpty(_fullVersionAppUrlScheme)) {
          _fullVersionAppUrlScheme = fullVersionAppId;
        }
        return _fullVersionAppUrlScheme; 
      }
    }
    public string GetFullVersionAppUrl() {
      return fullVersionAppUrlScheme;
    }

    public string fullVersionShortBundleId { 
      get {
        // Missing maps are filled with placeholder ids before the lookup. A map that exists but
        // lacks the needed key still throws.
        if (_shortBundleIds == null) {
           __InitShortBundlesId();
        }
        // The same edition as fullVersionAppId.
        return usingLiteFullModel || activeAppType != MageAppType.freemium ? _shortBundleIds[MageAppType.paid] : _shortBundleIds[MageAppType.freemium]; 
      }
    }

    public string liteVersionShortBundleId { 
      get {
        if (_shortBundleIds == null) {
           __InitShortBundlesId();
        }
        return _shortBundleIds[MageAppType.free];
      }
    }

    /// <summary>
    /// This is the same lazy initialisation followed by direct indexing, so an unknown type throws
    /// KeyNotFoundException.
    /// </summary>
    string GetShortBundleId(MageAppType appType) {
      if (_shortBundleIds == null) {
         __InitShortBundlesId();
      }
      return _shortBundleIds[appType];
    }

    /// <summary>
    /// The argument is compared with the free, freemium and paid short ids in that order, and any
    /// match returns true. Each lookup indexes directly, so a missing key throws instead of
    /// returning false.
    /// </summary>
    public bool IsCurrentAppProduct(string shortBundleId) {
      if (_shortBundleIds == null) {
         __InitShortBundlesId();
      }

      string suffix = _shortBundleIds[MageAppType.free];
      if (suffix == shortBundleId) {
        return true;
      }

      suffix = _shortBundleIds[MageAppType.freemium];
      if (suffix == shortBundleId) {
        return true;
      }

      suffix = _shortBundleIds[MageAppType.paid];
      if (suffix == shortBundleId) {
        return true;
      }
      return false;
    }


    #endregion app id

    #region Android
    /// <summary>
    /// isAndroid is fixed to true, so every Android field with InspectorShowIf("isAndroid") is
    /// shown. isAndroidOBB is fixed to false.
    /// </summary>
    [NotSerialized]
    public bool isAndroid { get { return true; } }
    [NotSerialized]
    public bool isAndroidOBB { get { return false; } }

    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppType, string> _googleProjectNumber;

    /// <summary>
    /// Both Google values are shown disabled and index their maps by the active type directly. A
    /// missing map or key throws.
    /// </summary>
    [ShowInInspector, InspectorOrder(7.1), InspectorDisabled]
    [InspectorShowIf("isAndroid")]
    [InspectorDivider]
    [InspectorMargin(12)]
    [InspectorTooltip("Project number from the Google cloud service")]
    public string googleProjectNumber { get { return _googleProjectNumber[_activeAppType];} private set { _googleProjectNumber[_activeAppType] = value;} }

    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppType, string> _googlePublicKey;

    [ShowInInspector, InspectorOrder(7.2), InspectorDisabled]
    [InspectorShowIf("isAndroid")]
    [InspectorTooltip("public key from the Android developer portal")]
    public string googlePublicKey { get { return _googlePublicKey[_activeAppType];} private set { _googlePublicKey[_activeAppType] = value;} }

    // expansion files for android
    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppType, bool> _splitBinary;

    [ShowInInspector, InspectorOrder(7.5)]
    [InspectorHeader("APK Expansion")]
    [InspectorShowIf("isAndroid"), InspectorMargin(10)]
    public bool splitBinary { get {
        // The map is built through DefValueForEnumKey(false) when missing, and reads fall back to
        // false through SafeGet for the active type.
        if (_splitBinary == null) {
          _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
        }

        return _splitBinary.SafeGet(_activeAppType, false);
      } 
      private set { 
        if (_splitBinary == null) {
          _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
        }

        _splitBinary.SafeSet(_activeAppType, value);
      }
    }

    #endregion Android
  }

  [Serializable]
  public partial class SceneSettings {
    /// <summary>
    /// The logo scene index is fixed at 0, and the main scene defaults to 1.
    /// </summary>
    [ShowInInspector]
    public int logoIndex {
      get { return 0; }
    }
    [SerializeField, InspectorHidePrimary]
    private int _mainIndex = 1;
    [ShowInInspector]
    public int mainIndex {
      get { return _mainIndex;}
      set { _mainIndex = value; }
    }
    [SerializeField, InspectorHidePrimary]
    private int _bannerIndex = -1;
    /// <summary>
    /// The banner index defaults to -1, and its setter discards any value, so only the serialized
    /// field changes it.
    /// </summary>
    [ShowInInspector, InspectorMargin(16), InspectorHeader("It is index for scene with banner to Push-Cross Service")]
    public int bannerIndex {
      get { return _bannerIndex;}
      private set { }
    }
  }

 [Serializable]
  public partial class FuzzyRunServicesSettings {
    /// <summary>
    /// This is a sleep period in hours for fuzzy-run services, limited to 0–72 in the inspector and
    /// 25 by default.
    /// </summary>
    [InspectorOrder(1), InspectorComment(CommentType.None, "Период сна(в часах) для сервисов с нечеткой логикой запуска"), InspectorTooltip("время в часах"), InspectorRange(0f, 72f)]
    public float sleepTimeOut = 25f;

    /// <summary>
    /// This flag is not serialized and is shown read-only, so it always starts false after the
    /// asset loads.
    /// </summary>
    [NotSerialized, ShowInInspector, InspectorComment(CommentType.None, "Индикатор запуска сервисов с Fuzzy logic"), InspectorDisabled, InspectorOrder(2)]
    public bool disableRun = false;
  }

  #region Services Settings

  #region Push Notification Settings (Parse.com backend)
  [Serializable]
  public partial class PNSSettings {
    [InspectorMargin(1), InspectorDisabled]
    public string oneSignalAppId;
    [InspectorMargin(2), InspectorRange(0, 10), InspectorHeader("Время ожидания Push инициализации (в сек.)")]
    public float timeWaitPushInit;
    [InspectorHidePrimary]
    public bool enabled {
      get {
        // Push is reported as enabled only outside TV devices and at API level 16 or above. The
        // value is recomputed on each read from SysUtilsProxy.
        return !SysUtilsProxy.isTV && SysUtilsProxy.apiLevel >= 16;
      }
    }
  }
    
  //appLinkSettings
  [Serializable]
  public partial class AppLinkSettings {
    public string appId;
  }

  [Serializable]
  public partial class AppDomainSettings {
    [ShowInInspector, InspectorMargin(20), InspectorHeader("Список AppLinks для AppDomain"), InspectorOrder(0.1)]
    public Dictionary<MageAppType, AppLinkSettings> appLinks {
      get {
        if (_appLinks == null) {
          // The map is created on demand through DefValueForEnumKey(null, true), so reads never
          // return null.
          _appLinks = new Dictionary<MageAppType, AppLinkSettings>().DefValueForEnumKey(null, true);
        }
        return _appLinks;
      }

      private set {_appLinks = value;
      }
    }

    [SerializeField, InspectorHidePrimary]
    Dictionary<MageAppType, AppLinkSettings> _appLinks;

    [InspectorMargin(10), InspectorHeader("Из платной переходить на платную"), InspectorOrder(0.3)]
    public bool paidToPaid = false;
  }
  #endregion Push Notification Settings (Parse.com backend)


  #region Downloadable content (DLC)
  [Serializable]
  public partial class DLCSettings {
    /// <summary>
    /// This is a fixed content address with no backing field, shown in the inspector but not
    /// editable.
    /// </summary>
    [InspectorOrder(2), ShowInInspector]
    public string suffixContentUri { get {
        return "http://u.kidsapps.example/content";
      }}
  }

  #endregion Downloadable content (DLC)

  #region Cross-promotion service (CP)
  [Serializable]
  public partial class CPSettings {
    [InspectorOrder(1), InspectorComment(CommentType.Warning, "TestMode!")]
    public bool testMode = false;

    [InspectorOrder(0.1), InspectorComment(CommentType.Warning, "Отключить кросс промоушен")]
    public bool disable = false;

    [InspectorOrder(2), InspectorShowIf("testMode"), InspectorComment(CommentType.None, "!D TestMode: Reseting setting."), InspectorTooltip("Применяется при testMode == true. Если true то сбрасывает сохраненные настройки!")]
    public bool resetActiveUpdate = true;

    [InspectorOrder(4), InspectorComment(CommentType.None, "Индекс сцены с которой отключается фоновая загрузка контента."), InspectorTooltip("Индекс сцены с которой отключается фоновая загрузка контента. Если -1, то работает всегда.")]
    public int denyRunUpdateFromLevel = -1;

    [InspectorOrder(5), InspectorName("uiViewMode")]
    public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

    [InspectorOrder(6), InspectorComment(CommentType.None, "Пауза перед завершением задачи загрузки изображений. (>=0.25 sec)")]
    public float waitBeforeCompleteImagesLoading = 0.25f;

    /// <summary>
    /// The per-language prefab paths are serialized as-is and not created on demand, so the map can
    /// be null.
    /// </summary>
    [InspectorHidePrimary, InspectorOrder(5.5), SerializeField]
    Dictionary<MageAppUILang, string> _uriPrefabs;

    [InspectorOrder(5.51), ShowInInspector]
    public Dictionary<MageAppUILang, string> uriPrefabs { get { return _uriPrefabs; } private set {_uriPrefabs = value;}}

  }

  [Serializable]
  public partial class DynamicLinksSettings {

    /// <summary>
    /// This runtime-only state is not serialized, so it is empty after every load.
    /// </summary>
    [NonSerialized]
    public RENNOVIA.Services.DynamicLinks.AppsIdentifiersState appsIndetifersState;
  }
    

  #endregion Cross-promotion service (CP)

  #region In-App Purchaces
  [Serializable]
  public partial class IAPSettings {
    [InspectorOrder(1)]
    public bool enabled = false;

    /// <summary>
    /// The enabled flag swaps which fields are visible: purchase view mode and prefabs when it is
    /// on, get-full-version view mode and prefabs when it is off.
    /// </summary>
    [InspectorShowIf("enabled"), InspectorOrder(2), InspectorName("UIView Mode")]
    public MageAppUIViewMode uiViewMode = MageAppUIViewMode.InAppView;

    [InspectorOrder(2.05),InspectorHideIf("enabled")]
    public MageAppUIViewMode getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

    [InspectorOrder(2.1), InspectorName("Broadcast PlayMaker Events")]
    public bool broadcastPMEvents = true;

    [InspectorOrder(3)]
    [InspectorHidePrimary, SerializeField]
    Dictionary<MageAppUILang, string> _uriPrefabs;
    [InspectorOrder(3.1), ShowInInspector, InspectorShowIf("enabled")]
    public Dictionary<MageAppUILang, string> uriPrefabs { get {return _uriPrefabs;} private set {_uriPrefabs = value;} }


    [InspectorOrder(3.05), InspectorHidePrimary, SerializeField]
    Dictionary<MageAppUILang, string> _uriGfVPrefabs;
    [InspectorOrder(3.15), ShowInInspector, InspectorHideIf("enabled")]
    public Dictionary<MageAppUILang, string> getFullVersionUriPrefabs { get {return _uriGfVPrefabs;} private set {_uriGfVPrefabs = value;} }

    [InspectorOrder(4.1)]
    [InspectorRange(0.2f, 2.5f)]
    [InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
    public float timeWaitBeforeClose = 0.2f;
  }
 
  #endregion In-App Purchaces
  #endregion

  /// <summary>
  /// These capitalized properties are obsolete aliases that return the matching lowercase section
  /// fields.
  /// </summary>
  [InspectorHidePrimary]
  [Obsolete("use field: scene")]
  public SceneSettings Scene { get { return scene; } }


  [SerializeField, InspectorHidePrimary]
  Dictionary<MageAppType, PNSSettings> _pnsList;

  [SerializeField, InspectorHidePrimary]
  Dictionary<string, AppDomainSettings> _appDomains;

  /// <summary>
  /// This reads the push settings for appInfo's active type by direct indexing. A null appInfo, a
  /// null map or a missing entry throws.
  /// </summary>
  public PNSSettings pns { get { return _pnsList[appInfo.activeAppType]; } }
  [InspectorMargin(20), InspectorHeader("Push Notification Service"), InspectorOrder(10.3), ShowInInspector, InspectorCategory("Services"), InspectorName("PNSList")]
  public Dictionary<MageAppType, PNSSettings> pnsList { get { return _pnsList; } private set {_pnsList = value;} }

  /// <summary>
  /// The domain map is keyed by string rather than app type and is serialized without lazy
  /// creation.
  /// </summary>
  [InspectorOrder(10.1), InspectorHeader("AppLinks - ссылки для перекрестного продвижения"), ShowInInspector, InspectorCategory("Services"), InspectorMargin(20)]
  public Dictionary<string, AppDomainSettings> appDomain { get { return _appDomains; } private set {_appDomains = value;} }

  [InspectorHidePrimary]
  [Obsolete("use field: dlc")]
  public DLCSettings DLC { get { return dlc; } }


  [InspectorHidePrimary]
  [Obsolete("use field: cp")]
  public CPSettings CP { get { return cp; } }


  [InspectorHidePrimary]
  [Obsolete("use field: iap")]
  public IAPSettings IAP { get { return iap; } }

  // UIView configuration
  [InspectorHidePrimary]
  [Obsolete("use field: ui")]
  public UISettings UI { get { return ui; } }

  // Effects configuration
  [InspectorHidePrimary]
  [Obsolete("use field: effect")]
  public EffectSettings Effect { get { return effect; } }


  // Custom services
  #region Custom DLC
  [Serializable]
  public partial class CustomDLCSettings {
    // флаг для отключения загрузки информации
    [ShowInInspector, InspectorComment(CommentType.None, "Отключить загрузку информации с сервера для этого билда")]
    public bool disable = false;

    //  билд для продакшена
    [SerializeField, InspectorHidePrimary]
    bool _productionBuild = false;

    /// <summary>
    /// Only a change triggers side effects. Switching to true calls DisableAllTestFlags. Switching
    /// back to false restores nothing.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "Билд для продакшена")]
    public bool productionBuild { get { return _productionBuild; } set {
        if (_productionBuild != value) {
          _productionBuild = value;
          if(_productionBuild) DisableAllTestFlags();
        }
      }
    }

    /// <summary>
    /// This clears testMode here and the test and log flags of rate, freeItems and gameplayDLC. It
    /// reaches those sections through the static instance, so it loads the singleton if needed and
    /// edits that object even when this section belongs to another AppSettings.
    /// </summary>
    private void DisableAllTestFlags() {
      testMode = false;
      instance.rate.resetLocalDataAtAppStart = false;
      instance.rate.ignoreVersionOfServerData = false;
      instance.rate.forceLanguage = false;
      instance.rate.logMessages = false;
      instance.freeItems.resetLocalDataAtAppStart = false;
      instance.freeItems.ignoreVersionOfServerData = false;
      instance.freeItems.logMessages = false;
      instance.gameplayDLC.resetLocalDataAtAppStart = false;
      instance.gameplayDLC.ignoreVersionOfServerData = false;
      instance.gameplayDLC.logMessages = false;
    }

    [ShowInInspector, InspectorComment(CommentType.None, "Папка приложения")]
    public string appFolder = "app_folder";

    [ShowInInspector, InspectorComment(CommentType.None, "Имя json файла с данными")]
    public string fileName = "file_name";

    /// <summary>
    /// This flag is shown read-only with a default of true, and it is cleared by
    /// DisableAllTestFlags.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "Режим, при котором будет осуществляться подгрузка тестового файла"), InspectorDisabled]
    public bool testMode = true;
  }

  [Serializable]
  public partial class FreeItemsSettings {
    [ShowInInspector, InspectorComment(CommentType.None, "Вывод в консоль сообщений, которыми система сопровождает работу"), InspectorDisabled]
    public bool logMessages = false;
    /// <summary>
    /// These test defaults are on and read-only in the inspector. The production-build switch is
    /// what turns them off.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "Сброс сохраненных данных при каждом запуске приложения"), InspectorDisabled]
    public bool resetLocalDataAtAppStart = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Проверка новизны версии информации на сервере пропускается"), InspectorDisabled]
    public bool ignoreVersionOfServerData = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Префикс к сообщениям в консоли, демонстрирующий их принадлежность к этой системе"), InspectorShowIf("logMessages")]
    public string logMessagesPrefix = "Free items";
  }

  [Serializable]
  public partial class GameplaySettings {
    [ShowInInspector, InspectorComment(CommentType.None, "Вывод в консоль сообщений, которыми система сопровождает работу"), InspectorDisabled]
    public bool logMessages = false;
    [ShowInInspector, InspectorComment(CommentType.None, "Сброс сохраненных данных при каждом запуске приложения"), InspectorDisabled]
    public bool resetLocalDataAtAppStart = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Проверка новизны версии информации на сервере пропускается"), InspectorDisabled]
    public bool ignoreVersionOfServerData = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Префикс к сообщениям в консоли, демонстрирующий их принадлежность к этой системе"), InspectorShowIf("logMessages")]
    public string logMessagesPrefix = "Gameplay";
  }

  [Serializable]
  public partial class RateSystemSettings {
    [ShowInInspector, InspectorComment(CommentType.None, "Отключить показ попрошайки для этого билда")]
    public bool disable;
    /// <summary>
    /// This flag is on by default, so the rate prompt is skipped on TV builds.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "Пока в TV нет механизма оценок и отзывов, попрошайка не имеет смысла. Она не загружается, и не показывается.")]
    public bool disabledForTV = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Сброс сохраненных данных при каждом запуске приложения"), InspectorDisabled]
    public bool resetLocalDataAtAppStart = true;

    [ShowInInspector, InspectorComment(CommentType.None, "Проверка новизны версии информации на сервере пропускается"), InspectorDisabled]
    public bool ignoreVersionOfServerData = true;
    [ShowInInspector, InspectorComment(CommentType.None, "Оттестировать значения для определенного языка"), InspectorDisabled]
    public bool forceLanguage = false;
    /// <summary>
    /// The language to test is shown only while forceLanguage is on, and it defaults to en.
    /// </summary>
    [ShowInInspector, InspectorComment(CommentType.None, "Язык, значения которого проверяются"), InspectorShowIf("forceLanguage")]
    public MageAppUILang languageToTest = MageAppUILang.en;
    [ShowInInspector, InspectorComment(CommentType.None, "Вывод в консоль сообщений, которыми система сопровождает работу"), InspectorDisabled]
    public bool logMessages;
    [ShowInInspector, InspectorComment(CommentType.None, "Префикс к сообщениям в консоли, демонстрирующий их принадлежность к этой системе"), InspectorShowIf("logMessages")]
    public string logMessagesPrefix = "Rate system";

  }
  #endregion Custom DLC

  #region Custom UI
  [Serializable]
  public partial class EscBtnProcessorSettings {
    /// <summary>
    /// This is the container object name used to find the exit menu in the scene.
    /// </summary>
    [InspectorComment(CommentType.None, "Как называется объект-контейнер для менюшки (для поиска в сцене)"), ShowInInspector]
    public string containerObjName = "ExitUIViewContainer";
  }

  [Serializable]
  public partial class CustomInAppSettings {
    [ShowInInspector, InspectorComment(CommentType.None, "Открыть весь закрытый контент")]
    public bool unlockAllContent;
  }
  #endregion Custom UI
}
#endregion структуры настроек
