/*
 * Declares the serialized sections of the app settings asset and lays them out for FullInspector.
 * Each field holds one nested settings object, and its attributes place it under a category tab
 * with a header, margin and sort order. Two read-only properties are computed instead of stored:
 * one reads the multi-touch flag from the project's active platform settings, and the other
 * reports the current runtime platform. The remaining sections are plain references that the
 * inspector edits in place.
 */
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {
  [InspectorMargin(20), InspectorName("PROMO"), ShowInInspector, InspectorCategory("PROMO"), InspectorOrder(30)]
  public AppSettings.PromoSettings promo;

  [InspectorMargin(16), InspectorHeader("Параметры Application"), InspectorCategory("App Info"), ShowInInspector, InspectorOrder(1)]
  public AppInformation appInfo;
  
  /// <summary>
  /// The first read caches the active platform settings object from the PrjSettings singleton in
  /// _prjActivePlatformSettings. Later reads return that cached object's usingInputMT flag without
  /// asking PrjSettings again.
  /// </summary>
  [InspectorMargin(12), InspectorDivider, InspectorHeader("Multi Touch"), InspectorTooltip("для поддержки проектов без мультитач"), ShowInInspector, InspectorCategory("App Info"), InspectorOrder(48)]
  public bool usingInputMT { get {
      if (_prjActivePlatformSettings == null) {
        _prjActivePlatformSettings = PrjSettings.instance.activePlatformSettings;
      }
      return _prjActivePlatformSettings.usingInputMT;
    }
  }


  /// <summary>
  /// This property is not serialized and queries MgUnityHelper.platform on every read. It carries
  /// two InspectorCategory attributes, so it is listed under both App Info and Services.
  /// </summary>
  [NotSerialized, InspectorMargin(12), InspectorHeader("Active Runtime Platform"), ShowInInspector, InspectorCategory("App Info"), InspectorCategory("Services"), InspectorOrder(49), InspectorDivider]
  public MageAppPlatform activePlatform { get { return MgUnityHelper.platform; } }


  /// <summary>
  /// This is the lazily filled cache used only by usingInputMT.
  /// </summary>
  PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;

  [InspectorOrder(50), InspectorTooltip("Параметры конфигурации сцен"), InspectorCategory("Scene"), ShowInInspector, InspectorHeader("Конфигурация сцен"), InspectorMargin(20), InspectorDivider]
  public AppSettings.SceneSettings scene;

  [InspectorHeader("Downloadable content(DLC)"), InspectorMargin(20), InspectorCategory("Services"), InspectorName("DLC"), ShowInInspector, InspectorOrder(10)]
  public AppSettings.DLCSettings dlc;

  [InspectorOrder(20.1), ShowInInspector, InspectorCategory("Services"), InspectorHeader("Cross-promotion service (CP)"), InspectorMargin(20), InspectorName("CP")]
  public AppSettings.CPSettings cp;

  [InspectorOrder(21.1), ShowInInspector, InspectorCategory("Services"), InspectorHeader("DynamicLinks Settings "), InspectorMargin(20), InspectorName("Dynamic Links")]
  public DynamicLinksSettings dynamicLinks;

  /// <summary>
  /// Order 10.11 places this toggle between dlc (10) and iap (10.2) in the Services tab. The
  /// appDomain (10.1) and pnsList (10.3) entries declared in AppSettings.cs are interleaved into
  /// the same sequence.
  /// </summary>
  [InspectorOrder(10.11), ShowInInspector, InspectorTooltip("При выходе из фона обновлять статус AppLinks"), InspectorCategory("Services")]
  public bool refreshAppLinksWhenOnPause = true;

  [InspectorOrder(10.2), ShowInInspector, InspectorCategory("Services"), InspectorHeader("IAP: in-app purchases"), InspectorName("IAP"), InspectorMargin(20)]
  public AppSettings.IAPSettings iap;

  [InspectorMargin(20), InspectorHeader("Параметры UI: язык, Resources, UIView"), InspectorName("UI"), InspectorCategory("UI"), InspectorOrder(30), ShowInInspector]
  public AppSettings.UISettings ui;

  [InspectorCategory("UI"), InspectorMargin(20), InspectorHeader("Параметры Effects: fading"), InspectorOrder(30.1), ShowInInspector]
  public AppSettings.EffectSettings effect;
  
  [InspectorCategory("Services"), InspectorHeader("Fuzzy logic"), InspectorMargin(20), ShowInInspector, InspectorOrder(21.2)]
  public FuzzyRunServicesSettings fuzzyRunServices;

  /// <summary>
  /// The order of 1000 pushes the Custom DLC group to the end. The three sections after it in that
  /// category set no InspectorOrder.
  /// </summary>
  [ShowInInspector, InspectorOrder(1000), InspectorCategory("Custom DLC"), InspectorName("Custom DLC"), InspectorHeader("Параметры загрузчика собственной информации приложения"), InspectorMargin(16)]
  public AppSettings.CustomDLCSettings customDLC;

  [InspectorName("Free items"), InspectorMargin(20), InspectorHeader("Параметры работы системы подсчета количества открытого контента"), InspectorCategory("Custom DLC"), ShowInInspector]
  public AppSettings.FreeItemsSettings freeItems;

  [InspectorMargin(20), ShowInInspector, InspectorCategory("Custom DLC"), InspectorName("Gameplay"), InspectorHeader("Другие параметры приложения")]
  public AppSettings.GameplaySettings gameplayDLC;

  [InspectorHeader("Параметры работы системы мотивации пользователя на выставление оценок"), InspectorName("Rate system"), InspectorMargin(20), InspectorCategory("Custom DLC"), ShowInInspector]
  public AppSettings.RateSystemSettings rate;

  [InspectorMargin(16), InspectorHeader("Параметры обработчика кнопки Escape на устройствах Android"), InspectorName("Android escape button"), InspectorCategory("Custom UI"), InspectorOrder(1100), ShowInInspector]
  public AppSettings.EscBtnProcessorSettings escapeBtn;

  [InspectorName("In-App Purchases"), InspectorHeader("Дополнительные параметры работы встроенных покупок"), InspectorCategory("Custom UI")]
  public AppSettings.CustomInAppSettings customInApp;
  
}
