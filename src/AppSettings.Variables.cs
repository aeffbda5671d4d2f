using System;
using UnityEngine;
using FullInspector;

public partial class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer> {

  public partial class UISettings {
  }

  public partial class EscBtnProcessorSettings {
  }
}
