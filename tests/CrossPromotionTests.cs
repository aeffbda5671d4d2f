/*
 * Drives cross-promotion through the scripted player: each test feeds remote config through Remote
 * and response bodies for request paths through Serve, advances play time with Player.Run, then
 * taps and checks the scene, the requests made and the output. The helpers below build the bundle
 * paths and the prefab JSON whose object names the tests later pass to Find and Tap, so a prefab's
 * name and child names must match those paths. One test writes the state to a local file instead
 * and never serves it.
 */
using System.IO;
using System.Linq;
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;
using Xunit;

/// <summary>Cross-promotion: the remote state, icons in their slots, banners and their buttons, unloading and retries.</summary>
public class CrossPromotionTests : RemoteTest {
	/// <summary>
	/// In the request order asserted in the second test, this path is asked for before the shared
	/// one; in the version test it carries version 3 while only version 2 is announced, and version
	/// 2 is what is kept.
	/// </summary>
	const string TagStatePath = "/app-config/release/letters/crosspromostate-1.json";
	const string StatePath = "/app-config/release/crosspromostate-1.json";
	/// <summary>
	/// An Animation component with two clips, 0.3 s and 1 s long, added to every served icon and
	/// banner.
	/// </summary>
	const string Clips = "{'type':'Animation','m_Animations':[{'name':'intro','length':0.3},{'name':'background','length':1}]}";
	/// <summary>
	/// Version-2 state with only the 'none' language listing shapes, then numbers; with placement
	/// en_3_9 shapes ends in PromoSlot3 and numbers in PromoSlot9.
	/// </summary>
	const string TwoApps = "{'_codeVersion':2,'_languages':[{'lang':'none','apps':[{'appTag':'shapes'},{'appTag':'numbers'}]}]}";

	/// <summary>
	/// For example, BundlePath("dots", "ico", "en") gives
	/// "/app-communication/release/dots/prefab-dots-ico-en.unity3d", the path behind the bundle
	/// name "prefab-dots-ico-en" used in the callback test.
	/// </summary>
	static string BundlePath(string tag, string kind, string lang) {
		return "/app-communication/release/" + tag + "/prefab-" + tag + "-" + kind + "-" + lang + ".unity3d";
	}

	/// <summary>
	/// The root is named tag-ico-lang and has a child Button with a MeshRenderer, which is what
	/// Tap("numbers-ico-en/Button") hits.
	/// </summary>
	void ServeIcon(string tag, string lang) {
		Serve(BundlePath(tag, "ico", lang), "{'name':'" + tag + "-ico-" + lang + "','components':[{'type':'PromoIconBehaviour'}," + Clips
			+ "],'children':[{'name':'Button','components':[{'type':'MeshRenderer'}]}]}");
	}

	/// <summary>
	/// The Banner child holds the animation, plus the Picture, close_banner and
	/// button_open_app_link children (the last with a BoxCollider) that the banner tests tap by
	/// path.
	/// </summary>
	void ServeBanner(string tag, string lang) {
		Serve(BundlePath(tag, "banner", lang), "{'name':'" + tag + "-banner-" + lang + "','components':[{'type':'PromoBannerBehaviour'}],'children':[{'name':'Banner','components':["
			+ Clips + "],'children':[{'name':'Picture','components':[{'type':'MeshRenderer'}]},{'name':'close_banner'},{'name':'button_open_app_link','components':[{'type':'BoxCollider'}]}]}]}");
	}

	/// <summary>
	/// Announces state version 2 and the placement, then gives one second of play for the state and
	/// the bundles to be fetched; the first test instead uses Start(0) and a tap on Logo before its
	/// state is fetched.
	/// </summary>
	void StartWithTwoApps(string placement) {
		Remote("{'android_CrossPromoState_codeVersion':2,'android_cp_placement':'" + placement + "'}");
		Serve(StatePath, TwoApps);
		Start(1);
		Player.Run(1f);
	}

	[Fact]
	public void AStartFromTheLogoFetchesTheStateAndShowsItsIcons() {
		ServeIcon("shapes", "en");
		Remote("{'android_CrossPromoState_codeVersion':2,'android_cp_placement':'en_3_9'}");
		Serve(StatePath, TwoApps);
		Start(0);
		Player.Run(1.2f);
		Tap("Logo");
		Player.Run(2f);
		// Exactly one fetch of the state; only the shapes icon is served, so only its slot is
		// checked.
		Assert.Equal(1, Asked(StatePath));
		Assert.NotNull(Find("PromoSlot3/shapes-ico-en"));
	}

	[Fact]
	public void NewStateBringsIconsToTheirSlotsInOrderAndABannerOpensTheAppThroughTheGate() {
		Installed("com.example.numbers.paid");
		ServeIcon("shapes", "en");
		ServeBanner("shapes", "en");
		ServeIcon("numbers", "en");
		ServeBanner("numbers", "en");
		StartWithTwoApps("en_3_9");
		// The whole request sequence in order: the app-specific state, the shared state, then each
		// app's icon before its banner, in state order.
		Assert.Equal(new[] { TagStatePath, StatePath, BundlePath("shapes", "ico", "en"), BundlePath("shapes", "banner", "en"),
			BundlePath("numbers", "ico", "en"), BundlePath("numbers", "banner", "en") }, asked);
		Assert.NotNull(Find("PromoSlot3/shapes-ico-en"));
		Assert.NotNull(Find("PromoSlot9/numbers-ico-en"));

		Tap("numbers-ico-en/Button");
		Assert.NotNull(Find("_auto_UIContainer/numbers-banner-en"));
		Tap("numbers-banner-en/Banner/button_open_app_link");
		// Nothing opens before the parental gate is passed.
		Assert.DoesNotContain("OpenURL", Output);
		Tap("ParentalGateView(Clone)/PassButton");
		Assert.Contains("OpenURL com.example.numbers.paid://", Output);
		Tap("numbers-banner-en/Banner/close_banner");
		Player.Run(0.2f);
		Assert.Null(Find("numbers-banner-en/Banner"));
		// Closing the banner moves it back under CrossPromo instead of destroying it, and the view
		// mode returns to none.
		Assert.NotNull(Find("CrossPromo/numbers-banner-en"));
		Assert.Equal(MageAppUIViewMode.none, AppState.instance.uiViewMode);
	}

	[Fact]
	public void FailedBundlesAreRetriedAfterTheirWaitTheDefaultBannerStandsInAndIconsKeepTheStateOrder() {
		ServeIcon("numbers", "en");
		StartWithTwoApps("en_3_9");
		// With shapes missing, numbers takes the first slot for now.
		Assert.NotNull(Find("PromoSlot3/numbers-ico-en"));
		Tap("numbers-ico-en/Button");
		Assert.NotNull(Find("_auto_UIContainer/default_banner_for_cross(Clone)"));
		Tap("default_banner_for_cross(Clone)/Banner/button_open_app_link");
		Tap("ParentalGateView(Clone)/PassButton");
		Assert.Contains("Analytics 0-DynamicTag-OpenAppLink {action=openStore,app=numbers,tag=numbers}", Output);
		// Without an installed paid app and without a served banner, the default banner opens the
		// store page and logs the analytics event.
		Assert.Contains("OpenURL market://details?id=com.example.numbers.freemium", Output);
		Tap("default_banner_for_cross(Clone)/Banner/close_banner");

		ServeIcon("shapes", "en");
		ServeBanner("numbers", "en");
		// The first fetch happened within the first second of play; not retried after 599 s,
		// retried by 602 s, so the wait falls near 600 s.
		Player.Run(598f);
		Assert.Null(Find("shapes-ico-en"));
		Player.Run(3f);
		// Once shapes arrives the icons are reordered to the state order: shapes in slot 3,
		// numbers moved to slot 9.
		Assert.NotNull(Find("PromoSlot3/shapes-ico-en"));
		Assert.NotNull(Find("PromoSlot9/numbers-ico-en"));
		Tap("numbers-ico-en/Button");
		Assert.NotNull(Find("_auto_UIContainer/numbers-banner-en"));
	}

	[Fact]
	public void EveryCallbackWaitingForABundleIsServedWhenItFailsAndWhenItArrives() {
		Start(1);
		var answers = new System.Collections.Generic.List<string>();
		RemoteAssets.BundleDownloadEventHandler Answer(string who) { return args => answers.Add(who + (args.Bundle != null ? " got " + args.Bundle.name : " failed")); }
		RuntimeBundleManager.GetInstance().GetAssetBundleWithCallback("prefab-dots-ico-en", Answer("first"));
		// With nothing served the failure is answered at once, before any play time.
		Assert.Equal(new[] { "first failed" }, answers);

		Serve(BundlePath("dots", "ico", "en"), "{'name':'dots-ico-en'}");
		RuntimeBundleManager.GetInstance().GetAssetBundleWithCallback("prefab-dots-ico-en", Answer("second"));
		RuntimeBundleManager.GetInstance().GetAssetBundleWithCallback("prefab-dots-ico-en", Answer("third"));
		// Both callbacks queued while the bundle waits for its retry are answered when it arrives;
		// the reported name carries the .unity3d suffix.
		Player.Run(601f);
		Assert.Equal(new[] { "first failed", "second got prefab-dots-ico-en.unity3d", "third got prefab-dots-ico-en.unity3d" }, answers);
	}

	[Fact]
	public void SavingTheBundlesInfoBeforeAnyUpdateKeepsItsRecords() {
		string folder = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(Path.Combine(dataDir, "Assets/Resources/Configuration"));
		string file = Path.Combine(dataDir, "Assets/Resources/Configuration/bundles_info.json");
		File.WriteAllText(file, "{\"Records\":[{\"BundleName\":\"prefab-dots-ico-en\"}]}");
		// The bundles info is read relative to the current directory; the finally block restores
		// it so other tests are not affected.
		try {
			Directory.SetCurrentDirectory(dataDir);
			new RemoteAssets.BundleSyncInfo().Save();
		}
		finally { Directory.SetCurrentDirectory(folder); }
		Assert.Contains("prefab-dots-ico-en", File.ReadAllText(file));
	}

	[Fact]
	public void IconsOfALeftLanguageGoBackAndAreUnloadedAfterTheDelay() {
		ServeIcon("shapes", "en");
		ServeIcon("shapes", "ru");
		StartWithTwoApps("none_1");
		Assert.NotNull(Find("PromoSlot1/shapes-ico-en"));
		Tap("LangRu");
		// Switching to Russian moves the English icon back under CrossPromo at once.
		Assert.NotNull(Find("CrossPromo/shapes-ico-en"));
		Player.Run(10.5f);
		Assert.NotNull(Find("PromoSlot1/shapes-ico-ru"));
		// After 10.5 s the Russian icon holds slot 1 but the English one is still loaded; it is
		// gone 10 s later.
		Assert.NotNull(Find("shapes-ico-en"));
		Player.Run(10f);
		Assert.Null(Find("shapes-ico-en"));
	}

	[Fact]
	public void StateIsTakenOnlyInTheAnnouncedVersionAndOnce() {
		Remote("{'android_CrossPromoState_codeVersion':2}");
		Serve(TagStatePath, TwoApps.Replace("'_codeVersion':2", "'_codeVersion':3"));
		Serve(StatePath, TwoApps);
		GlobalSingletonBehaviour<AppsIdentifiersContoller>.Run(false);
		GlobalSingletonBehaviour<CrossPromoStateController>.Run(false);
		Player.Run(0.2f);
		// Only the two state requests are made even though the app-specific state offers version
		// 3; the announced version 2 is kept.
		Assert.Equal(2, asked.Count);
		Assert.True(CrossPromoStateController.instance.dataInstance.IsEqualVersion(2));

		Restart(Connect);
		GlobalSingletonBehaviour<CrossPromoStateController>.Run(false);
		Player.Run(0.2f);
		// After the restart no state is requested again and version 2 is still held.
		Assert.Equal(2, asked.Count);
		Assert.True(CrossPromoStateController.instance.dataInstance.IsEqualVersion(2));
	}

	[Fact]
	public void AppListLeavesOutTheAppItselfOtherLanguagesAndRepeatsAndFallsBackToNone() {
		Directory.CreateDirectory(Path.Combine(dataDir, "svc-cross-promo"));
		// A local version-1 state with no remote config; quotes are turned into double quotes
		// before writing.
		File.WriteAllText(Path.Combine(dataDir, "svc-cross-promo/crosspromostate-1.json"), ("{'_codeVersion':1,'_languages':[{'lang':'ru','apps':[{'appTag':'shapes'}]},{'lang':'none','apps':"
			+ "[{'appTag':'letters'},{'appTag':'shapes','languages':['ru']},{'appTag':'numbers'},{'appTag':''},{'appTag':'numbers'},{'appTag':'dots'}]}]}").Replace('\'', '"'));
		GlobalSingletonBehaviour<AppsIdentifiersContoller>.Run(false);
		string Tags(MageAppUILang lang) { return string.Join(",", CrossPromoStateController.instance.GetAppList(lang).Select(a => a.appTag)); }
		// English has no own entry and falls back to none: letters, shapes limited to ru, the
		// empty tag and the repeated numbers are left out.
		Assert.Equal("numbers,dots", Tags(MageAppUILang.en));
		Assert.Equal("shapes", Tags(MageAppUILang.ru));
	}
}
