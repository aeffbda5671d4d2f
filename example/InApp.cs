// The in-app part of scene 1 as a Unity scene would hold it: objects, components and field wiring only.
using System.Collections.Generic;
using UnityEngine;

public static class InApp {
	/// <summary>
	/// Adds the products, the store's proxy, the purchase analytics, the voice prompts and the locks
	/// to scene 1. Call it once the screens and the app data loader are built: the locks go on the start
	/// screen's cells and start after the loader has read the saved free-letter counts, and the state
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

		// Every cell wears a lock, just in front of it so that it takes the cell's taps; the lock shows
		// only past the free letters. The full-version offer opens the same view and asks the store at once.
		var start = switcher.startScreenObj.transform;
		foreach (var cell in start.GetComponentsInChildren<TouchOnLetter>(true)) {
			var letterLock = new GameObject("LockButton", typeof(BoxCollider));
			letterLock.transform.SetParent(cell.transform, false);
			letterLock.transform.localPosition = new Vector3(0, 0, -0.1f);
			letterLock.AddComponent<IAPUILockButtonWithUA>().letterIndex = cell.letterIndex;
		}
		var offer = new GameObject("FullVersionOffer", typeof(BoxCollider), typeof(IAPUILockButton));
		offer.transform.SetParent(start, false);
		var autoPurchase = new GameObject("AutoPurchase", typeof(IAPUIAutoPurchase));
		autoPurchase.transform.SetParent(offer.transform, false);
		autoPurchase.SetActive(false);
		offer.GetComponent<IAPUILockButton>().autoPurchase = autoPurchase.GetComponent<IAPUIAutoPurchase>();
		start.GetComponent<StartScreenController>().getFullVersionButton = offer.GetComponent<IAPUILockButton>();
	}
}
