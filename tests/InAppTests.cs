/*
 * Runs the in-app purchase flow on scene 1 against the test store, which declines by default and
 * pays when UnityPurchasing.testOnlyAnswersPaid is set. StartGame reads the gameplay data, loads
 * the scene and subscribes to three Messenger events. Each event is written as a string to
 * messages, so tests can compare the order of store completions, view results and closes.
 * StoreRequests counts the store's purchase lines in Output, and CanExecute reads whether a view
 * button is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>In-app purchases on scene 1 of the start: the lock, the view, the store's answers and the purchase analytics.</summary>
public class InAppTests : GameTest {
	const string En = "com.example.letters.alphabet_en", Ru = "com.example.letters.alphabet_ru";
	readonly List<string> messages = new List<string>();

	static GameObject Find(string path) { return GameObject.Find(path); }
	static bool CanExecute(string button) { return Find(button).GetComponent<IAPUICommandButton>().widgetSettings.canExecute; }
	int StoreRequests { get { return Output.Split("UnityIAP: purchase of").Length - 1; } }

	void Tap(string path) {
		Player.Tap(Find(path));
		Player.Frame();
	}

	// The Gameplay block is the start-up data's (RunAppDataLoader); read it as that would.
	void StartGame() {
		GameplayDLCControl.ReadLocalData();
		Start(1);
		Player.Frame();
		// Listeners are added after the scene's first frames, so only events from the test's own
		// actions are recorded.
		Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", (a, id, ok, e) => messages.Add(a + " " + id + " " + ok + " " + e));
		Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", (id, ok) => messages.Add("ui " + id + " " + ok));
		Messenger.AddListener<bool>("mg_iapCloseUIView", r => messages.Add("close " + r));
	}

	[Fact]
	public void LockOpensTheViewWithItsPromptAndThePurchaseFailsAsTheStoreAnswers() {
		StartGame();
		Assert.Contains("UnityIAP: initialized " + En + ", " + Ru, Output);
		Tap("LockButton");
		Player.Frame();
		Assert.NotNull(Find("_auto_UIContainer/InAppView"));
		Assert.Equal(MageAppUIViewMode.InAppView, AppState.instance.uiViewMode);
		Assert.Equal("MAIN_09", Find("MainVoice").GetComponent<AudioSource>().clip.name);
		Tap("PurchaseButton");
		// While the store is answering, both buttons are disabled; a frame later the decline
		// arrives and re-enables them.
		Assert.False(CanExecute("PurchaseButton") || CanExecute("CloseButton"));
		Player.Frame();
		// The store completion comes before the view's result.
		Assert.Equal(new[] { "Purchase " + En + " False PaymentDeclined", "ui " + En + " False" }, messages);
		Assert.True(CanExecute("PurchaseButton") && CanExecute("CloseButton"));
		Tap("PickRuButton");
		Player.Frame();
		Assert.Contains("ui " + Ru + " False", messages);
		Assert.False(InAppProducts.instance.GetUnlock(En) || InAppProducts.instance.GetUnlock(Ru));
	}

	[Fact]
	public void OneStoreRequestAtATime() {
		StartGame();
		Tap("LockButton");
		Tap("PurchaseButton");
		// While the store works: IAPProxyController's guard, then the view's disabled button.
		Messenger.Broadcast("mg_iapAction", IAPAction.PurchasePick, Ru);
		Tap("PickRuButton");
		Player.Run(0.5f);
		// One declined purchase gives two messages and one store line; the broadcast and the
		// second tap add neither.
		Assert.Equal(2, messages.Count);
		Assert.Equal(1, StoreRequests);
	}

	[Fact]
	public void RestoreWithoutReceiptsReportsAndUnlocksNothing() {
		StartGame();
		Tap("LockButton");
		Tap("RestoreButton");
		// Restore carries an empty id, hence the double space, and reports True with forceFlag.
		Assert.Equal(new[] { "Restore  True forceFlag" }, messages);
		Player.Frame();
		Assert.Contains("UnityIAP: restore finished: 0 receipts", Output);
		Assert.False(InAppProducts.instance.GetUnlock(En));
		Assert.NotNull(Find("PickEnButton"));
	}

	[Fact]
	public void CloseAndEscapeCloseTheViewAfterTheWaitAndUnlockTheUi() {
		StartGame();
		Tap("LockButton");
		Tap("CloseButton");
		// The view stays through 0.4 s and is gone by 0.6 s.
		Player.Run(0.4f);
		Assert.NotNull(Find("InAppView"));
		Player.Run(0.2f);
		Assert.Null(Find("InAppView"));
		Assert.False(LA_UIEventProxyState.AnyOfAllLocks);
		Assert.False(Find("MainVoice").GetComponent<AudioSource>().isPlaying);
		Tap("LockButton");
		Player.KeyUp(KeyCode.Escape);
		Player.Run(0.6f);
		Assert.Null(Find("InAppView"));
		// Both closes, by button and by Escape, report no purchase.
		Assert.Equal(new[] { "close False", "close False" }, messages);
		Assert.Equal(MageAppUIViewMode.none, AppState.instance.uiViewMode);
	}

	[Fact]
	public void FullVersionOfferBuysAtOnceWhenTheStoreIsReadyAndClosesAfterTheAnswer() {
		// Set before the scene loads, the flag opens the view at start and buys at once.
		StartScreenController.showGetFullVersionView = true;
		StartGame();
		Assert.NotNull(Find("InAppView"));
		Player.Frame();
		Assert.Contains("ui " + En + " False", messages);
		Player.Run(1.4f);
		Assert.NotNull(Find("InAppView"));
		Player.Run(0.2f);
		Assert.Null(Find("InAppView"));
		Assert.Null(Find("AutoPurchase(Clone)"));
		Assert.Equal(1, StoreRequests);
	}

	[Fact]
	public void PaidPurchaseUnlocksSendsAnalyticsAndHidesTheLockAndThePickButton() {
		StartGame();
		Player.Run(2f);
		// Two seconds of play add 2 to the stored play time; the first run is stored as
		// year_month_day_hour_minute_.
		Assert.Equal(2, MgLocalPrefsWrapper.GetInt("PurchaseTimer_seconds", 0));
		Assert.Matches(@"^\d{4}_\d+_\d+_\d+_\d+_$", MgLocalPrefsWrapper.GetString("PurchaseTimer_firstRun", ""));
		Tap("LockButton");
		// 12 s with the view open puts viewTime in the 10-30 seconds band.
		Player.Run(12f);
		Assert.False(InAppProducts.instance.GetUnlock(En));
		UnityPurchasing.testOnlyAnswersPaid = true;
		Tap("PurchaseButton");
		Player.Frame();
		Assert.True(InAppProducts.instance.GetUnlock(En));
		Assert.Contains("ui " + En + " True", messages);
		foreach (var e in new[] { "timeToBuy=0-10 minutes", "daysToBuy=0-3 hour", "viewTime=10-30 seconds", "letter=en_7" })
			Assert.Contains("Analytics IapView_en {" + e + "}", Output);
		Tap("CloseButton");
		Player.Run(0.6f);
		Assert.Equal("close True", messages[messages.Count - 1]);
		Assert.Null(Find("LockButton"));

		// The unlock survives a restart, so the lock stays hidden.
		Restart();
		StartGame();
		Assert.Null(Find("LockButton"));
		Tap("LangRu");
		Tap("Letter7");
		Assert.Null(Find("PickEnButton"));
		Assert.NotNull(Find("PickRuButton"));
		UnityPurchasing.testOnlyAnswersPaid = true;
		Tap("PurchaseButton");
		Player.Frame();
		// The Russian event name has no _en suffix.
		Assert.Contains("Analytics IapView {letter=ru_7}", Output);
		Assert.Null(Find("PurchaseTimer"));
		int seconds = MgLocalPrefsWrapper.GetInt("PurchaseTimer_seconds", 0);

		// Everything is bought: the timer stays off.
		Restart();
		StartGame();
		Player.Run(2f);
		Assert.Null(Find("PurchaseTimer"));
		Assert.Equal(seconds, MgLocalPrefsWrapper.GetInt("PurchaseTimer_seconds", 0));
	}

	[Fact]
	public void TimeToBuyAndDaysToBuyFollowTheStoredPlayTimeAndFirstRun() {
		// 600 s is still 0-10 minutes and 601 falls in 10-30 minutes; 72001 is past 72000 s, or 20
		// hours, so it is 20+ hour. A first run 0, 5 or 40 days back gives 0-3 hour, 3-7 days or
		// 30+ days.
		var cases = new[] { (600, 0, "0-10 minutes", "0-3 hour"), (601, 5, "10-30 minutes", "3-7 days"), (72001, 40, "20+ hour", "30+ days") };
		foreach (var (seconds, days, toBuy, daysToBuy) in cases) {
			// Deleting the data folder before each restart drops the previous case's stored time
			// and purchase.
			Restart(() => { if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true); });
			var firstRun = DateTime.Now.AddDays(-days);
			MgLocalPrefsWrapper.SaveInt("PurchaseTimer_seconds", seconds);
			MgLocalPrefsWrapper.SaveString("PurchaseTimer_firstRun", firstRun.ToString("yyyy_M_d_H_m_"));
			StartGame();
			Tap("LockButton");
			UnityPurchasing.testOnlyAnswersPaid = true;
			Tap("PurchaseButton");
			Player.Frame();
			Assert.Contains("Analytics IapView_en {timeToBuy=" + toBuy + "}", Output);
			Assert.Contains("Analytics IapView_en {daysToBuy=" + daysToBuy + "}", Output);
		}
	}

	[Fact]
	public void SceneStartReleasesAViewLeftOpenAndTheUiState() {
		StartGame();
		Tap("LockButton");
		// Reloading scene 1 with the view open and widgets locked resets both, and the lock button
		// works again.
		AppState.instance.lockWidgets = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene(1);
		Player.Run(0.2f);
		Assert.Equal(MageAppUIViewMode.none, AppState.instance.uiViewMode);
		Assert.False(AppState.instance.lockWidgets);
		Tap("LockButton");
		Assert.NotNull(Find("InAppView"));
	}

	[Fact]
	public void PaidLetterOpensTheViewAndNeverTheRound() {
		StartGame();
		// Letter 6 has no lock. Tapping paid letter 8 opens the view, and the absence of any
		// Letters_en analytics shows the round never began.
		Assert.Null(Find("Letter6/LockButton"));
		Tap("Letter8");
		Player.Run(1f);
		Assert.NotNull(Find("InAppView"));
		Assert.NotNull(Find("StartScreen"));
		Assert.DoesNotContain("Letters_en", Output);
	}

	[Fact]
	public void BuyButtonInARoundOpensTheViewAndEscapeClosesIt() {
		StartGame();
		Tap("Letter1");
		Player.Run(3f);
		// The round has its own buy button; Escape closes the view and leaves the draw screen up.
		Tap("BuyButton");
		Player.Frame();
		Assert.NotNull(Find("InAppView"));
		Player.KeyUp(KeyCode.Escape);
		Player.Run(1f);
		Assert.Null(Find("InAppView"));
		Assert.NotNull(Find("DrawScreen"));
	}
}
