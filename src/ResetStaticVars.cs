using UnityEngine;

public class ResetStaticVars : MonoBehaviour
{
	/// <summary>
	/// Resets shared static and singleton state at scene start, so a lock left from the previous
	/// scene cannot carry over.
	/// </summary>
	void Start () {
		LA_UIEventProxyState.Reset ();
		// дополнительный сброс состояния на случай перехода между сценами при на событиях ShowUIView, показа баннера IAP,  халтурного отказа "отменить покупку" (фейк кейс, когда окно покупки не закрыт по отмене, в нашем случае по отмене сразу убивается вью с блокировщиком)

		GlobalSingletonBehaviour<IAPProxyController>.instance.RealaseInAppUIView();
		GlobalSingletonBehaviour<GFVController>.instance.RealaseUIView();
		GlobalSingletonBehaviour<AppState>.instance.ResetState();
	}
}
