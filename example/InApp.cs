// The in-app part of scene 1 as a Unity scene would hold it: objects, components and field wiring only.
using System.Collections.Generic;
using UnityEngine;

public static class InApp {
	/// <summary>
	/// Adds the products, the store's proxy, the purchase analytics, the voice prompts and the locks
	/// to scene 1. Call it once the screens are built: the locks go on the start screen, and the state
	/// reset sits on the screens' switcher, whose object starts before the start screen.
	/// </summary>
	public static void Build() {
		var switcher = Object.FindObjectOfType<GameScreensSwitcher>();
		switcher.gameObject.AddComponent<ResetStaticVars>();
		new GameObject("IAPProxy", typeof(IAPProxyController));
		new GameObject("IAPProducts", typeof(IAPProductsList)).GetComponent<IAPProductsList>().products.dict = new Dictionary<MageAppUILang, string> {
			{ MageAppUILang.en, "com.example.letters.alphabet_en" },
			{ MageAppUILang.ru, "com.example.letters.alphabet_ru" },
		};
		new GameObject("PurchaseTimer", typeof(UA_PurchaseTimer));
		var voice = new GameObject("MainVoice", typeof(AudioSource));
		voice.GetComponent<AudioSource>().playOnAwake = false;
		voice.AddComponent<MainVoiceController>();

		// The first letter past the free ones (6 by default) wears the lock; the full-version offer
		// opens the same view and asks the store at once.
		var start = switcher.startScreenObj.transform;
		var letterLock = new GameObject("LockButton", typeof(BoxCollider), typeof(IAPUILockButtonWithUA));
		letterLock.transform.SetParent(start.Find("Grid/Letter7"), false);
		letterLock.GetComponent<IAPUILockButtonWithUA>().letterIndex = 7;
		var offer = new GameObject("FullVersionOffer", typeof(BoxCollider), typeof(IAPUILockButton));
		offer.transform.SetParent(start, false);
		var autoPurchase = new GameObject("AutoPurchase", typeof(IAPUIAutoPurchase));
		autoPurchase.transform.SetParent(offer.transform, false);
		autoPurchase.SetActive(false);
		offer.GetComponent<IAPUILockButton>().autoPurchase = autoPurchase.GetComponent<IAPUIAutoPurchase>();
		start.GetComponent<StartScreenController>().getFullVersionButton = offer.GetComponent<IAPUILockButton>();
	}
}
