/*
 * Drives scene 1 through the shared Player and checks scene objects, the fader's alpha, Messenger
 * broadcasts and state that survives Restart. Each test calls Start(1) first. Some tests write
 * files under dataDir or set static flags before that call, so the game reads them at launch.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Screen switching, languages, UI locking and the start screen, on scene 1 of the start.</summary>
public class ScreensTests : GameTest {
	/// <summary>
	/// GameObject.Find returns null when no active object matches, so the tests use a null result
	/// to show that a screen or view is gone.
	/// </summary>
	static GameObject Find(string path) { return GameObject.Find(path); }
	/// <summary>
	/// An alpha of 0 means the fader overlay is fully transparent.
	/// </summary>
	static float FaderAlpha { get { return Find("_auto_GUIScreenFader").GetComponent<GUITexture>().color.a; } }

	[Fact]
	public void SwitcherFadesInReloadsAndShowsTheOtherScreenWhichFadesOut() {
		Start(1);
		Player.Run(1f);
		Assert.Equal(0f, FaderAlpha);
		GameScreensSwitcher.LoadGame();
		Player.Run(0.2f);
		// At 0.2 s the fader is half faded and StartScreen still exists. By 0.5 s the screens have
		// swapped, so the reload happens between those two points, under the overlay.
		Assert.InRange(FaderAlpha, 0.3f, 0.7f);
		Assert.NotNull(Find("StartScreen"));
		Player.Run(0.3f);
		Assert.Null(Find("StartScreen"));
		Assert.NotNull(Find("DrawScreen"));
		Player.Run(1f);
		Assert.Equal(0f, FaderAlpha);

		GameScreensSwitcher.LoadStartScreen();
		Player.Run(0.5f);
		Assert.NotNull(Find("StartScreen"));
		Assert.Null(Find("DrawScreen"));
		// On the way back the new screen already shows at 0.5 s while the overlay is still mostly
		// opaque. It then fades to 0 within the next second.
		Assert.InRange(FaderAlpha, 0.5f, 1f);
		Player.Run(1f);
		Assert.Equal(0f, FaderAlpha);
	}

	[Fact]
	public void RussianButtonSavesBroadcastsAndSwitchesTexts() {
		Start(1);
		int changes = 0;
		// The counter is registered before any tap. Two taps on LangRu give one change, so picking
		// the language already in use does not broadcast again.
		Messenger.AddListener(SendLangChangedEvent.langChangedMsg, () => changes++);
		Assert.Equal("Draw the letters", Find("Title").GetComponent<Text>().text);
		Assert.Equal("Paintings/Letter1_en", Find("Letter1/Contour").GetComponent<ContourDrawable>().deriv_info.SrcPath);
		Player.Tap(Find("LangRu"));
		Player.Frame();
		Player.Tap(Find("LangRu"));
		Player.Frame();
		Assert.Equal(1, changes);
		Assert.Equal("Рисуем\r\nбуквы", Find("Title").GetComponent<Text>().text);

		// The restart checks that the chosen language was saved. English contour sources end in
		// "_en" and Russian ones have no suffix.
		Restart();
		Start(1);
		Assert.Equal(MageAppUILang.ru, AppStateProxy.CurrentLang);
		Assert.Equal("Рисуем\r\nбуквы", Find("Title").GetComponent<Text>().text);
		Assert.Equal("Paintings/Letter1", Find("Letter1/Contour").GetComponent<ContourDrawable>().deriv_info.SrcPath);
		Player.Tap(Find("LangEn"));
		Player.Frame();
		Assert.Equal("Draw the letters", Find("Title").GetComponent<Text>().text);
	}

	[Fact]
	public void EachLanguageShowsItsOwnGridReadingItsOwnPaintings() {
		// The empty Letter1.png has no "_en" suffix. English progress for letter 1 is therefore
		// false, and it becomes true once the Russian grid reads its own paintings.
		Directory.CreateDirectory(Path.Combine(dataDir, "Paintings"));
		File.WriteAllText(Path.Combine(dataDir, "Paintings/Letter1.png"), "");
		Start(1);
		Assert.Equal(26, Find("GridEn").GetComponentsInChildren<TouchOnLetter>().Length);
		Assert.False(GameProgress.GetLetterProgress(1));
		Player.Tap(Find("LangRu"));
		Player.Frame();
		Assert.Null(Find("GridEn"));
		Assert.Equal(33, Find("GridRu").GetComponentsInChildren<TouchOnLetter>().Length);
		Assert.True(GameProgress.GetLetterProgress(1));
	}

	[Fact]
	public void StartScreenCollectsPaintedLettersShowsTheFinalEffectAndUnlocks() {
		Directory.CreateDirectory(Path.Combine(dataDir, "Paintings"));
		File.WriteAllText(Path.Combine(dataDir, "Paintings/Letter2_en.png"), "");
		// Both flags are set before Start. One frame is enough for the start screen to consume
		// both flags, read the saved paintings and release every lock.
		StartScreenController.showGameFinalEffect = true;
		StartScreenController.lockTouch = true;
		Start(1);
		Player.Frame();
		Assert.False(StartScreenController.lockTouch);
		Assert.False(GameProgress.NeedToGetLangProgress);
		Assert.True(GameProgress.GetLetterProgress(2));
		Assert.False(GameProgress.GetLetterProgress(3));
		Assert.NotNull(Find("StartScreen/FinalEffect"));
		Assert.False(StartScreenController.showGameFinalEffect);
		Assert.False(LA_UIEventProxyState.AnyOfAllLocks);
	}

	[Fact]
	public void OpenViewAndGateLockTheUiAndRefuseTaps() {
		Start(1);
		Player.Frame();
		int opened = 0;
		// Counts view creation by message name. A second RateButton tap and a LangRu tap made
		// while the dialog is open must be refused: opened stays 1 and the language stays English.
		Messenger.AddListener<MageAppUIViewMode>("MageAppUIViewEvent.BeforeCreateUIView", m => opened++);
		Player.Tap(Find("RateButton"));
		Player.Frame();
		Assert.True(Find("RateDialog").activeInHierarchy);
		Assert.True(LA_UIEventProxyState.ButtonWidgetLock);
		Assert.True(LA_UIEventProxyState.isLocked);
		Assert.NotNull(Find("UILock/UILocker"));
		Player.Tap(Find("RateButton"));
		Player.Tap(Find("LangRu"));
		Player.Frame();
		Assert.Equal(1, opened);
		Assert.Equal(MageAppUILang.en, AppStateProxy.CurrentLang);

		Player.Tap(Find("YesButton"));
		Player.Frame();
		Assert.NotNull(Find("ParentalGateView(Clone)"));
		// While the gate is open, the dialog's NoButton beneath it is refused, so the dialog stays
		// active.
		Player.Tap(Find("NoButton"));
		Player.Frame();
		Assert.True(Find("RateDialog").activeInHierarchy);

		// A rejected gate closes the view (the closer follows the gate), and the UI unlocks.
		Player.Tap(Find("ParentalGateView(Clone)/RejectButton"));
		// A tenth of a second lets the gate and the dialog close before the analytics line, the
		// objects and the locks are checked.
		Player.Run(0.1f);
		Assert.Contains("Analytics RateUIView_SafeShort {action=yes_reject_pg}", Output);
		Assert.Null(Find("ParentalGateView(Clone)"));
		Assert.Null(Find("RateDialog"));
		Assert.False(LA_UIEventProxyState.AnyOfAllLocks);
		Assert.Null(Find("UILock/UILocker"));
	}

	[Fact]
	public void EscapeReachesListenersOnlyWhileEnabled() {
		Start(1);
		int escapes = 0;
		Messenger.AddListener(EscapeBtnProcessor.escapeTriggeredMsg, () => escapes++);
		EscapeBtnProcessor.Enable(true);
		Player.KeyUp(KeyCode.Escape);
		Player.Frame();
		// Only the escape sent while enabled is counted.
		EscapeBtnProcessor.Enable(false);
		Player.KeyUp(KeyCode.Escape);
		Player.Frame();
		Assert.Equal(1, escapes);
	}
}
