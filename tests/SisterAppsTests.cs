/*
 * Checks the controller that links to sister apps. Each test marks bundle ids as installed, asks
 * the singleton about tags, and reads the analytics and OpenURL lines it writes to Output. Remote
 * tests serve settings and a list at ListPath, then restart to check which list is in force.
 */
using RENNOVIA.Services.DynamicLinks;
using UnityEngine;
using Xunit;

/// <summary>Links to sister apps: the saved or bundled list, installed apps, opening an app or its store, remote updates.</summary>
public class SisterAppsTests : RemoteTest {
	const string ListPath = "/app-config/release/appsidentifiersstate-1.json";
	static AppsIdentifiersContoller Links { get { return GlobalSingletonBehaviour<AppsIdentifiersContoller>.instance; } }

	[Fact]
	public void BundledListGivesTheTagAndOpensThePaidVariantFirstOrTheStore() {
		// Only the paid bundle is installed, yet the tag "numbers" counts as installed. OpenApp
		// logs app=numbers-paid and opens that app's scheme. For the missing shapes app it opens
		// the store and still returns true.
		Installed("com.example.numbers.paid");
		Assert.True(Links.IsInstalled("numbers"));
		Assert.False(Links.IsInstalled("shapes"));
		Assert.Equal("letters", AppSettings.instance.appInfo.appTag);
		Assert.True(Links.OpenApp("numbers"));
		Assert.Contains("Analytics 0-DynamicTag-OpenAppLink {action=open,app=numbers-paid,tag=numbers}\nOpenURL com.example.numbers.paid://", Output);
		Assert.True(Links.OpenApp("shapes"));
		Assert.Contains("Analytics 0-DynamicTag-OpenAppLink {action=openStore,app=shapes,tag=shapes}\nOpenURL market://details?id=com.example.shapes", Output);
	}

	[Fact]
	public void PlainVariantCountsWhenThePaidOneIsMissingAndUnknownTagsFail() {
		// With only the freemium bundle, "numbers" is installed but "numbers-paid" is not. The
		// unknown tag "dots" returns false and opens nothing.
		Installed("com.example.numbers.freemium");
		Assert.True(Links.IsInstalled("numbers"));
		Assert.False(Links.IsInstalled("numbers-paid"));
		Assert.False(Links.OpenApp("dots"));
		Assert.Contains("{action=requestFailed,app=dots,tag=dots}", Output);
		Assert.DoesNotContain("OpenURL", Output);
	}

	[Fact]
	public void NewRemoteVersionReplacesTheListWhenItMatchesAndIsSaved() {
		// The settings expect version 1001 and the served list says 1002. The list is not applied,
		// so "numbers" still opens.
		Remote("{'AppsIdentifiersState_codeVersion':1001}");
		Serve(ListPath, "{'_codeVersion':1002,'_identifiers':[{'_tag':'shapes','_bundleId':'com.example.shapes.v2'}]}");
		GlobalSingletonBehaviour<AppsIdentifiersContoller>.Run(false);
		Player.Run(0.2f);
		Assert.True(Links.OpenApp("numbers"));

		// Now the versions match, so after the restart the served list replaces the bundled one.
		// "numbers" is unknown and "shapes" uses the new bundle id.
		Serve(ListPath, "{'_codeVersion':1001,'_identifiers':[{'_tag':'shapes','_bundleId':'com.example.shapes.v2'}]}");
		Restart(Connect);
		GlobalSingletonBehaviour<AppsIdentifiersContoller>.Run(false);
		Player.Run(0.2f);
		Assert.False(Links.OpenApp("numbers"));
		Assert.True(Links.OpenApp("shapes"));
		Assert.Contains("OpenURL market://details?id=com.example.shapes.v2", Output);

		// The saved list serves the next start, with no remote settings at all.
		Restart(() => Player.RemoteSettingsFile = null);
		Assert.False(Links.OpenApp("numbers"));
		Assert.Equal(2, asked.Count);
	}
}
