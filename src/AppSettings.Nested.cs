using System;
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  [Serializable]
  public partial class PromoSettings {
  }

  [Serializable]
  public partial class AppInformation {
    #region Базовый класс
    /// <summary>
    /// The FullSerializer serializer uses this parameterless constructor when it restores the
    /// object.
    /// </summary>
    public AppInformation() {

    }
    #endregion Базовый класс
  }

  [Serializable]
  public partial class PNSSettings {
  }

  [Serializable]
  public partial class AppDomainSettings {
  }

  [Serializable]
  public partial class DLCSettings {
  }

  [Serializable]
  public partial class CPSettings {
  }

  [Serializable]
  public partial class DynamicLinksSettings {
  }

  [Serializable]
  public partial class IAPSettings {
  }

  [Serializable]
  public partial class SceneSettings {
  }

  [Serializable]
  public partial class EffectSettings {
  }

  [Serializable]
  public partial class FuzzyRunServicesSettings {
  }

  [Serializable]
  public partial class CustomDLCSettings {
  }

  [Serializable]
  public partial class FreeItemsSettings {
  }

  [Serializable]
  public partial class GameplaySettings {
  }
  // настройки системы мотивации для написания отзывов
  [Serializable]
  public partial class RateSystemSettings {
  }
}
