using System;
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  [Serializable]
  public partial class UISettings {
  }

  [Serializable]
  public partial class EscBtnProcessorSettings {
  }
}
