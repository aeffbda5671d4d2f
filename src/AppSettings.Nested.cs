/*
 * Declares the nested settings sections of AppSettings as empty partial classes, so the members
 * can be added by other partial declarations of the same classes. AppInformation also receives an
 * explicit public parameterless constructor with an empty body.
 */
using System;
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  public partial class PromoSettings {
  }

  public partial class AppInformation {
    #region Базовый класс
    public AppInformation() {

    }
    #endregion Базовый класс
  }

  public partial class PNSSettings {
  }

  public partial class AppDomainSettings {
  }

  public partial class DLCSettings {
  }

  public partial class CPSettings {
  }

  public partial class DynamicLinksSettings {
  }

  public partial class IAPSettings {
  }

  public partial class SceneSettings {
  }

  public partial class EffectSettings {
  }

  public partial class FuzzyRunServicesSettings {
  }

  public partial class CustomDLCSettings {
  }

  public partial class FreeItemsSettings {
  }

  public partial class GameplaySettings {
  }
  // настройки системы мотивации для написания отзывов
  public partial class RateSystemSettings {
  }
}
