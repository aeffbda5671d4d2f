/*
 * Coordinates a global UI input lock with the app's UI views. LA_UIEventProxyState holds static
 * flags shared by every proxy instance, and combines the proxy's isLocked with the widget and
 * app-state locks. Each proxy locks in Awake and subscribes through Messenger to either the in-app
 * purchase or the get-full-version view events, plus the generic view and stamp-and-lock events.
 * It locks when a watched view is about to open and unlocks after that view closes. OnDestroy
 * unsubscribes using the same branch choice as Awake.
 */
using System.Collections;
using UnityEngine;

public static class LA_UIEventProxyState {
	/// <summary>
	/// This starts true, so input stays locked until some proxy unlocks it, and Reset restores the
	/// same value.
	/// </summary>
	public static bool isLocked = true;
	public static bool noStamp = false;
	public static string stampAndLockEvent = "stampEvent";

	public static bool ButtonWidgetLock {
		get {
			return GlobalSingletonBehaviour<AppState>.instance.isShowUIView || GlobalSingletonBehaviour<AppState>.instance.lockWidgets || ButtonWidget.countTouchInProcess > 0;
		}
	}

	public static bool AnyOfAllLocks {
		get {
			return ButtonWidgetLock || isLocked;
		} 
	}

	public static bool IsInAppEnabled {
		get {
			// This requires iap.enabled, while IsGetFullVersionEnabled requires it to be off, so
			// at most one of the two is true.
			return AppSettings.instance.appInfo.activeAppType != MageAppType.paid && AppSettings.instance.iap.enabled;
		}
	}

	public static bool IsGetFullVersionEnabled {
		get {
			return (AppSettings.instance.appInfo.activeAppType == MageAppType.free || AppSettings.instance.appInfo.activeAppType == MageAppType.debug) && !AppSettings.instance.iap.enabled;
		}
	}

	public static void Reset () {
		isLocked = true;
		noStamp = false;
	}
}

public class LA_UIEventProxy : MonoBehaviour {

	public GameObject lockerObj;
	/// <summary>
	/// Only events for modes listed here lock or unlock. Other modes are ignored, and an empty
	/// array makes this proxy react only to the purchase, full-version and stamp events.
	/// </summary>
	public MageAppUIViewMode[] viewTypes;

	/// <summary>
	/// Runs after rendering in the frame where the unlock was requested, and updates the shared
	/// flag and the locker object together.
	/// </summary>
	IEnumerator LockAtTheEndOfFrame (bool value) {
		yield return new WaitForEndOfFrame ();
		LA_UIEventProxyState.isLocked = value;
		if (lockerObj != null) {
			lockerObj.SetActive (value);
		}
	}

	void Lock (bool value) {
		// StopCoroutine работает лишь при попадании в его применение в тот же кадр, что вызов StartCoroutine в Awake
		StopCoroutine ("LockAtTheEndOfFrame");
		// Locks apply at once while unlocks are deferred. A lock requested later in the same frame
		// therefore stops the pending unlock and stays in force.
		if (value) {
			LA_UIEventProxyState.isLocked = value;
			if (lockerObj != null) {
				lockerObj.SetActive (value);
			}
		} else {
			// даем время уложиться всем точкам Start() с блокировкой
			StartCoroutine ("LockAtTheEndOfFrame", value);
		}
	}

	public void HideStamp () {
	}

	public void ShowStamp () {
	}

	protected virtual void BeforeCreateUIViewBase () {
		Lock (true);
	}

	protected virtual void OnBeforeCreateUIView (MageAppUIViewMode mode) {
		foreach (MageAppUIViewMode currMode in viewTypes) {
			if (mode == currMode) {
				HideStamp ();
				BeforeCreateUIViewBase ();
				break;
			}
		}
	}

	protected virtual void AfterCreateUIViewBase () {
		Lock (false);
	}

	protected virtual void OnCloseUIView (MageAppUIViewMode mode) {
		foreach (MageAppUIViewMode currMode in viewTypes) {
			if (mode == currMode) {
				ShowStamp ();
				AfterCreateUIViewBase ();
				break;
			}
		}
	}

	protected virtual void OnIapBeforeCreateUIView () {
		HideStamp ();
		BeforeCreateUIViewBase ();
	}

	protected virtual void OnIapAfterCloseUIView () {
		ShowStamp ();
		AfterCreateUIViewBase ();
	}

	/// <summary>
	/// The flag is ignored; this overload exists only to match the bool signature of
	/// mg_iapUIViewAfterClose.
	/// </summary>
	protected virtual void OnIapAfterCloseUIView (bool refreshedPurchases) {
		OnIapAfterCloseUIView ();
	}

	protected virtual void OnGfvShowUIView (bool isShow) {
		// Showing needs no work, because the before-create event has already locked. Hiding
		// releases the full-version view and then unlocks.
		if (!isShow) {
			GlobalSingletonBehaviour<GFVController>.instance.RealaseUIView ();
			OnIapAfterCloseUIView ();
		}
	}

	/// <summary>
	/// Lets other code lock or unlock directly by broadcasting the event named in
	/// stampAndLockEvent.
	/// </summary>
	void OnStampAndLockEvent (bool value) {
		if (value) {
			HideStamp ();
			Lock (true);
		} else {
			ShowStamp ();
			Lock (false);
		}
	}

	protected virtual void Awake () {
		Lock (true);

		if (LA_UIEventProxyState.IsInAppEnabled) {
			Messenger.AddListener ("mg_iapBeforeCreateUIView", OnIapBeforeCreateUIView);
			Messenger.AddListener ("mg_iapCancelCreateUIView", OnIapAfterCloseUIView);
			Messenger.AddListener<bool> ("mg_iapUIViewAfterClose", OnIapAfterCloseUIView);
		} else if (LA_UIEventProxyState.IsGetFullVersionEnabled) {
			Messenger.AddListener ("mg_gfvBeforeCreateUIView", OnIapBeforeCreateUIView);
			Messenger.AddListener<bool> ("mg_gfvShowUIView", OnGfvShowUIView);
			Messenger.AddListener ("mg_gfvCancelCreateUIView", OnIapAfterCloseUIView);
			Messenger.AddListener ("mg_gfvAfterCloseUIView", OnIapAfterCloseUIView);
		}
	
		Messenger.AddListener<MageAppUIViewMode> ("MageAppUIViewEvent.BeforeCreateUIView", OnBeforeCreateUIView);
		Messenger.AddListener<MageAppUIViewMode> ("MageAppUIViewEvent.CloseUIView", OnCloseUIView);

		Messenger.AddListener<bool> (LA_UIEventProxyState.stampAndLockEvent, OnStampAndLockEvent);
	}

	protected virtual void OnDestroy () {
		// In-App сценарий
		if (LA_UIEventProxyState.IsInAppEnabled) {
			// Each removal runs only while the event table still has an entry for that name.
			if (Messenger.eventTable.ContainsKey ("mg_iapBeforeCreateUIView")) {
				Messenger.RemoveListener ("mg_iapBeforeCreateUIView", OnIapBeforeCreateUIView);
			}
			if (Messenger.eventTable.ContainsKey ("mg_iapCancelCreateUIView")) {
				Messenger.RemoveListener ("mg_iapCancelCreateUIView", OnIapAfterCloseUIView);
			}
			if (Messenger.eventTable.ContainsKey ("mg_iapUIViewAfterClose")) {
				Messenger.RemoveListener<bool> ("mg_iapUIViewAfterClose", OnIapAfterCloseUIView);
			}
		// Get-Full-Version сценарий
		} else if (LA_UIEventProxyState.IsGetFullVersionEnabled) {
			if (Messenger.eventTable.ContainsKey ("mg_gfvBeforeCreateUIView")) {
				Messenger.RemoveListener ("mg_gfvBeforeCreateUIView", OnIapBeforeCreateUIView);
			}
			if (Messenger.eventTable.ContainsKey ("mg_gfvShowUIView")) {
				Messenger.RemoveListener<bool> ("mg_gfvShowUIView", OnGfvShowUIView);
			}
			if (Messenger.eventTable.ContainsKey ("mg_gfvCancelCreateUIView")) {
				Messenger.RemoveListener ("mg_gfvCancelCreateUIView", OnIapAfterCloseUIView);
			}
			if (Messenger.eventTable.ContainsKey ("mg_gfvAfterCloseUIView")) {
				Messenger.RemoveListener ("mg_gfvAfterCloseUIView", OnIapAfterCloseUIView);
			}
		}

		if (Messenger.eventTable.ContainsKey ("MageAppUIViewEvent.BeforeCreateUIView")) {
			Messenger.RemoveListener<MageAppUIViewMode> ("MageAppUIViewEvent.BeforeCreateUIView", OnBeforeCreateUIView);
		}
		if (Messenger.eventTable.ContainsKey ("MageAppUIViewEvent.CloseUIView")) {
			Messenger.RemoveListener<MageAppUIViewMode> ("MageAppUIViewEvent.CloseUIView", OnCloseUIView);
		}

		if (Messenger.eventTable.ContainsKey (LA_UIEventProxyState.stampAndLockEvent)) {
			Messenger.RemoveListener<bool> (LA_UIEventProxyState.stampAndLockEvent, OnStampAndLockEvent);
		}

	}

}
