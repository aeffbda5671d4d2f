/*
 * Drives the rate prompt through its view in scene 1 and through RateUIViewDLCControl's static
 * rules. Each call to TryToShowRateUIView counts as one chance: the view opens at the start
 * frequency, then at each regular frequency. Server blocks can change the mode, the frequencies,
 * the language list and whether the prompt is enabled. Prefs carry the rated state and the spent
 * start frequency across a Restart. A parental gate stands in front of the Yes button's store
 * link.
 */
using UnityEngine;
using Xunit;

/// <summary>The rate prompt: its view on scene 1 of the start, and the rules that decide when it opens.</summary>
public class RatePromptTests : GameTest {
	static GameObject Find(string path) { return GameObject.Find(path); }
	static JSONObject Json(string text) { return new JSONObject(text.Replace('\'', '"')); }
	static OpenUIView Container { get { return Find("RateViewContainer").GetComponent<OpenUIView>(); } }
	/// <summary>
	/// Opens through a fresh OpenUIView on a new object, so the frequency rules can be counted
	/// without scene 1 loaded.
	/// </summary>
	static bool Turn() { return RateUIViewDLCControl.TryToShowRateUIView(new GameObject("Opener").AddComponent<OpenUIView>()); }

	void Tap(string path) {
		Player.Tap(Find(path));
		Player.Frame();
	}

	/// <summary>
	/// Uses the scene's container and steps one frame so an opened view exists before the asserts.
	/// </summary>
	bool TryToShow() {
		bool shown = RateUIViewDLCControl.TryToShowRateUIView(Container);
		Player.Frame();
		return shown;
	}

	[Fact]
	public void YesThroughTheGateRatesWithTheOpeningCountAndClosesTheView() {
		Start(1);
		RateUIViewDLCControl.ReadLocalData();
		// The start frequency is 3, so only the third call opens the view.
		Assert.False(TryToShow());
		Assert.False(TryToShow());
		Assert.True(TryToShow());
		Assert.Contains("Analytics RateUIView_SafeShort {action=open_view}", Output);
		Assert.True(Find("RateDialog").activeInHierarchy);
		Tap("YesButton");
		// Yes alone only brings up the gate; the store link opens only after the gate's
		// PassButton.
		Assert.DoesNotContain("OpenURL", Output);
		Tap("ParentalGateView(Clone)/PassButton");
		Player.Frame();
		Assert.Contains("OpenURL market://details?id=com.example.letters.freemium", Output);
		// yes_opening_count=1 reports the single opening that led to the rating.
		Assert.Contains("Analytics RateUIView_SafeShort {action=yes,yes_opening_count=1}", Output);
		Assert.Null(Find("RateDialog"));
		Assert.True(RateUIViewDLCControl.UserHasRatedThisApp);
	}

	[Fact]
	public void NoClosesAndReports() {
		Start(1);
		Tap("RateViewContainer");
		Tap("NoButton");
		Assert.Null(Find("RateDialog"));
		Assert.Equal(MageAppUIViewMode.none, AppState.instance.uiViewMode);
		Assert.Contains("Analytics RateUIView_SafeShort {action=no}", Output);
		Assert.False(RateUIViewDLCControl.UserHasRatedThisApp);
	}

	[Fact]
	public void AfterRatingTheReturnFromThePauseClosesTheViewAndThePromptNeverReturns() {
		Start(1);
		RateUIViewDLCControl.ReadLocalData();
		Tap("RateViewContainer");
		// With the gate turned off on this button, Yes goes straight to rating.
		Find("YesButton").GetComponent<RateUIViewYesBtn>().widgetSettings.parentalGate = false;
		Tap("YesButton");
		Assert.NotNull(Find("RateDialog"));
		// The view stays open through the pause itself and closes only after the return and one
		// frame.
		Player.Pause(true);
		Assert.NotNull(Find("RateDialog"));
		Player.Pause(false);
		Player.Frame();
		Assert.Null(Find("RateDialog"));
		for (int i = 0; i < 6; i++) Assert.False(TryToShow());

		// The pause above wrote the prefs, so the rated flag survives this restart with no
		// explicit save.
		Restart();
		Start(1);
		RateUIViewDLCControl.ReadLocalData();
		Assert.True(RateUIViewDLCControl.UserHasRatedThisApp);
		for (int i = 0; i < 6; i++) Assert.False(TryToShow());
	}

	[Fact]
	public void ViewShowsTheObjectOfTheServerMode() {
		Start(1);
		RateUIViewDLCControl.ReadLocalData();
		// In SafeLong mode only LongText is shown, and the analytics event name carries the mode.
		RateUIViewDLCControl.ParseServerData(Json("{'version':1,'mode':'SafeLong'}"));
		Tap("RateViewContainer");
		Player.Frame();
		Assert.NotNull(Find("ModeObjects/LongText"));
		Assert.Null(Find("ModeObjects/ShortText"));
		Tap("NoButton");
		Assert.Contains("Analytics RateUIView_SafeLong {action=no}", Output);
	}

	[Fact]
	public void StarsAndParticlesPlayOnTheirDelaysAndWaitWhileTheGateIsShown() {
		Start(1);
		Tap("RateViewContainer");
		var particles = Find("YesParticles").GetComponent<ParticleSystem>();
		var lightning = Find("Lightning").GetComponent<Animation>();
		// At 2.3 s neither effect plays; by 2.6 s both do, so their delay lies between.
		Player.Run(2.3f);
		Assert.False(particles.isPlaying);
		Assert.False(lightning.isPlaying);
		Player.Run(0.3f);
		Assert.True(particles.isPlaying);
		Assert.True(lightning.isPlaying);

		particles.Stop();
		Tap("YesButton");
		// While the gate is open the delays wait: 8 s pass with nothing playing.
		Player.Run(8f);
		Assert.False(particles.isPlaying);
		Assert.False(Find("Sparks").GetComponent<ParticleSystem>().isPlaying || Find("Bits").GetComponent<ParticleSystem>().isPlaying);
		Find("YesButton").GetComponent<RateUIViewYesBtn>().widgetSettings.parentalGate = false;
		// The gate's answer starts the delays again; the closer is told to follow the gate, so keep the view.
		Find("Closer").GetComponent<InvokeCloseUIView>().autoInvokeAfterPG = false;
		Tap("ParentalGateView(Clone)/RejectButton");
		// The gate's reject answer restarts the delays; 7.2 s later the particles play again.
		Player.Run(7.2f);
		Assert.True(particles.isPlaying);
		Assert.True(Find("Sparks").GetComponent<ParticleSystem>().isPlaying || Find("Bits").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void FrequencyStartsAtThreeThenEveryFifthAndRestartsOnANewMode() {
		RateUIViewDLCControl.ReadLocalData();
		var calls = new System.Text.StringBuilder();
		for (int i = 0; i < 8; i++) calls.Append(Turn() ? 1 : 0);
		// The third call opens the view, then every fifth after it: the third and the eighth give
		// "00100001".
		Assert.Equal("00100001", calls.ToString());
		MgLocalPrefsWrapper.TriggerSaveToFile();

		// The start frequency is spent: after a new start the regular one counts.
		Restart();
		RateUIViewDLCControl.ReadLocalData();
		calls.Clear();
		for (int i = 0; i < 5; i++) calls.Append(Turn() ? 1 : 0);
		// After the start frequency is spent, a new start uses the regular 5, so only the fifth
		// call opens.
		Assert.Equal("00001", calls.ToString());

		RateUIViewDLCControl.ParseServerData(Json("{'version':1,'mode':'SafeLong','startFreq':2,'regularFreq':4}"));
		calls.Clear();
		for (int i = 0; i < 6; i++) calls.Append(Turn() ? 1 : 0);
		// A new mode restarts the count with startFreq 2, then regularFreq 4: the second and sixth
		// calls open.
		Assert.Equal("010001", calls.ToString());
	}

	[Fact]
	public void ServerBlockDisablesTheViewOrTheDeviceLanguageAndItsListReplacesTheStoredOne() {
		RateUIViewDLCControl.ReadLocalData();
		// en_0 turns the prompt off for en, so even with startFreq 1 the first call fails. The
		// list is stored under "RateUIView_langs".
		RateUIViewDLCControl.ParseServerData(Json("{'version':1,'systemLangs':'en_0_ru_1','startFreq':1}"));
		Assert.False(Turn());
		Assert.Equal("en_0_ru_1", MgLocalPrefsWrapper.GetString("RateUIView_langs", ""));

		// The same version is not applied again; a new one whose list leaves out en re-enables it.
		RateUIViewDLCControl.ParseServerData(Json("{'version':1,'systemLangs':'ru_1'}"));
		Assert.False(Turn());
		// Version 2's list ru_0 replaces the stored one. en is no longer listed, so it is enabled
		// again, and startFreq 1 opens on the first call.
		RateUIViewDLCControl.ParseServerData(Json("{'version':2,'systemLangs':'ru_0','startFreq':1}"));
		Assert.Equal("ru_0", MgLocalPrefsWrapper.GetString("RateUIView_langs", ""));
		Assert.True(Turn());

		// Disabled, the rest of the block is ignored and nothing shows.
		RateUIViewDLCControl.ParseServerData(Json("{'version':3,'enabled':false,'mode':'SafeLong'}"));
		Assert.Equal(RateUIViewDLCControl.ViewMode.SafeShort, RateUIViewDLCControl.CurrentViewMode);
		for (int i = 0; i < 6; i++) Assert.False(Turn());
		MgLocalPrefsWrapper.TriggerSaveToFile();
		Restart();
		RateUIViewDLCControl.ReadLocalData();
		for (int i = 0; i < 6; i++) Assert.False(Turn());
	}
}
