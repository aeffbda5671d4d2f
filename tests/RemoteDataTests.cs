/*
 * Runs start-up against RemoteTest's local web server. A code version in the remote settings makes
 * AppDataLoader fetch appdata.json once. The loader hands the FreeItems, Gameplay and RateUIView
 * blocks to their controllers, then removes its "_auto_AppDataLoader" object. Other tests cover
 * failed and truncated downloads, an offline start, promo placement parsing, and the
 * language-switch analytics reported at the next start.
 */
using UnityEngine;
using Xunit;

/// <summary>Start-up data (RunAppDataLoader, AppDataLoader, DLCLoader, the promo placements) and the language-switch analytics.</summary>
public class RemoteDataTests : RemoteTest {
	const string DataPath = "/content/App/Android/letters/appdata.json";

	[Fact]
	public void NewVersionDownloadsTheAppDataOnceAndHandsOutItsBlocks() {
		Remote("{'android_dlc_AppDataLoader_codeVersion':'3'}");
		Serve(DataPath, "{'FreeItems':{'version':2,'numberOfItems':'en_15'},'Gameplay':{'version':1,'drawMoreAudio':'en_10'},'RateUIView':{'version':1,'mode':'SafeLong'}}");
		Start(1);
		Player.Run(0.2f);
		// One request within 0.2 s; the loader object is still there and is gone by 0.5 s, when
		// the blocks have been applied.
		Assert.Equal(1, Asked(DataPath));
		Assert.NotNull(Find("_auto_AppDataLoader"));
		Player.Run(0.3f);
		Assert.Null(Find("_auto_AppDataLoader"));
		Assert.Equal(15, FreeItemsDLCControl.NumberOfFreeItems);
		Assert.Equal(10, GameplayDLCControl.DrawMoreAudioDelay);
		Assert.Equal(RateUIViewDLCControl.ViewMode.SafeLong, RateUIViewDLCControl.CurrentViewMode);

		// Restart drops the web routing, so Connect runs again. With the same code version no
		// second download is made, and the count of 15 comes from prefs.
		Restart(Connect);
		Start(1);
		Player.Run(2f);
		Assert.Equal(1, Asked(DataPath));
		Assert.Equal(15, FreeItemsDLCControl.NumberOfFreeItems);
	}

	[Fact]
	public void TruncatedAppDataIsRefusedAndTheOldDataKept() {
		Remote("{'android_dlc_AppDataLoader_codeVersion':'3'}");
		Serve(DataPath, "{'FreeItems':{'version':3,'numberOfItems':'en_12'");
		Start(1);
		Player.Run(0.5f);
		Assert.Contains("Can not read json!", Output);
		// The broken JSON is refused, and the count stays at 6, the value it had without the
		// block.
		Assert.Equal(6, FreeItemsDLCControl.NumberOfFreeItems);
	}

	[Fact]
	public void FailedDownloadIsTriedFivePassesFiveSecondsApartThenTheLoaderGoes() {
		Remote("{'android_dlc_AppDataLoader_codeVersion':'3'}");
		Start(1);
		// With no file served, requests go out about five seconds apart from the start: four by 19
		// s, the fifth by 21 s. After that the loader is removed and no further request follows.
		Player.Run(19f);
		Assert.Equal(4, Asked(DataPath));
		Player.Run(2f);
		Assert.Equal(5, Asked(DataPath));
		Assert.Null(Find("_auto_AppDataLoader"));
		Player.Run(10f);
		Assert.Equal(5, Asked(DataPath));
	}

	[Fact]
	public void WithoutNetworkNothingIsWaitedForOrFetched() {
		Remote("{'android_dlc_AppDataLoader_codeVersion':'3','android_cp_placement':'en_2'}");
		// Offline, the placements fall back at once to 1, 10, 24. Even a direct RunServerLoader
		// sends nothing.
		Restart(() => { Connect(); Player.InternetReachable = false; });
		Start(1);
		Assert.Equal(new[] { 1, 10, 24 }, AppLinksDLCControl.GetPlaces(MageAppUILang.en));
		Player.Run(3f);
		AppDataLoader.RunServerLoader();
		Player.Run(1f);
		Assert.Empty(asked);
	}

	[Fact]
	public void PlacementsWaitForRemoteSettingsAtMostASecond() {
		Remote("{'android_cp_placement':'en_3_9'}");
		Start(1);
		// Placements stay empty until the remote settings arrive, here within 0.1 s.
		Assert.Empty(AppLinksDLCControl.GetPlaces(MageAppUILang.en));
		Player.Run(0.1f);
		Assert.Equal(new[] { 3, 9 }, AppLinksDLCControl.GetPlaces(MageAppUILang.en));

		Restart(() => Player.RemoteSettingsFile = null);
		Start(1);
		// Without a settings file the code waits up to one second, then uses the defaults 1, 10,
		// 24.
		Player.Run(0.8f);
		Assert.Empty(AppLinksDLCControl.GetPlaces(MageAppUILang.en));
		Player.Run(0.2f);
		Assert.Equal(new[] { 1, 10, 24 }, AppLinksDLCControl.GetPlaces(MageAppUILang.en));
	}

	[Fact]
	public void PlacementsAreSortedUniqueAndWithinTheGrowingGrid() {
		// en has 26 letters: -1, the unreadable x and 40 go; with two slots left the grid ends at 28, so 29 goes too.
		Remote("{'android_cp_placement':'en_29_1_x_1_-1_40.ru_35_1.xx_5.en_4'}");
		Player.Run(0.2f);
		AppLinksDLCControl.ReadLocalData();
		// The test expects the 4 from the later en group not to appear.
		Assert.Equal(new[] { 1 }, AppLinksDLCControl.GetPlaces(MageAppUILang.en));
		Assert.Equal(new[] { 1, 35 }, AppLinksDLCControl.GetPlaces(MageAppUILang.ru));
		// xx is not a language and is dropped, and de has no entry, so its list is empty.
		Assert.Empty(AppLinksDLCControl.GetPlaces(MageAppUILang.de));
	}

	[Fact]
	public void LanguageSwitchesAreTimedCountedAndReportedAtTheNextStart() {
		Start(1);
		Player.Run(70f);
		Tap("LangRu");
		// 70 s in en before the switch is reported in the 1-2 minutes bucket.
		Assert.Contains("Analytics rennovia.cp.activeLangTimer.en-zh {en=1-2 minutes}", Output);
		Player.Run(300f);
		Tap("LangEn");
		Assert.Contains("Analytics rennovia.cp.activeLangTimer.en-zh {ru=5-7 minutes}", Output);
		Assert.Contains("Analytics rennovia.cp.returnToLangTimer.en-zh {en=5-7 minutes}", Output);
		// The switch count is not sent during the session, only at the next start, together with
		// the per-language counts.
		Assert.DoesNotContain("rennovia.cp.langSwitches", Output);

		Restart(Connect);
		Start(1);
		Player.Frame();
		Assert.Contains("Analytics rennovia.cp.langSwitches {switches=2}", Output);
		Assert.Contains("Analytics rennovia.cp.activeLangCount.en-zh {en=1}", Output);
		Assert.Contains("Analytics rennovia.cp.activeLangCount.en-zh {ru=1}", Output);
	}
}
