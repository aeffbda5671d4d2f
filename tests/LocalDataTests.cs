/*
 * Checks how local prefs and the server data blocks fit together. Each block's controller reads
 * its stored values first. It then takes a server JSON block only when the block's "version"
 * differs from the stored one, and writes the merged strings back to prefs. Language-keyed strings
 * such as "en_8_ru_40" become per-language values, read for the current UI language each time they
 * are asked for. Prefs survive a Restart only after a file save, which a pause, a quit or
 * TriggerSaveToFile performs.
 */
using System.IO;
using RemoteAssets;
using UnityEngine;
using Xunit;

/// <summary>Local prefs, server data blocks and their version gate, and the bundles info file.</summary>
public class LocalDataTests : GameTest {
	/// <summary>
	/// Lets the JSON literals use single quotes: every ' becomes " before parsing, so no test value
	/// can hold an apostrophe.
	/// </summary>
	static JSONObject Json(string text) { return new JSONObject(text.Replace('\'', '"')); }
	/// <summary>
	/// The language lives on the shared AppState singleton, and the controller properties read it
	/// on each access. A switch changes the answer with no new parse.
	/// </summary>
	static void UseLang(MageAppUILang lang) { AppState.instance.currentLang = lang; }

	[Fact]
	public void FreeItemsMergeLocalAndServerCountsThatOnlyGrow() {
		UseLang(MageAppUILang.en);
		// The stored string pairs language codes with counts; with en current, ReadLocalData
		// yields 8.
		MgLocalPrefsWrapper.SaveString("FreeItems_numberOfItems", "en_8_ru_40", false);
		FreeItemsDLCControl.ReadLocalData();
		Assert.Equal(8, FreeItemsDLCControl.NumberOfFreeItems);

		// Version 2 is new, so the block is merged. With en current, en stays 8 rather than
		// dropping to the server's 5. After the switch below, ru reads 12.
		FreeItemsDLCControl.ParseServerData(Json("{'version':2,'numberOfItems':'none_3_en_5_ru_12_de_99'}"));
		Assert.Equal(8, FreeItemsDLCControl.NumberOfFreeItems);
		UseLang(MageAppUILang.ru);
		Assert.Equal(12, FreeItemsDLCControl.NumberOfFreeItems);

		// The same version again is not applied; a new one raises en.
		FreeItemsDLCControl.ParseServerData(Json("{'version':2,'numberOfItems':'en_20'}"));
		UseLang(MageAppUILang.en);
		Assert.Equal(8, FreeItemsDLCControl.NumberOfFreeItems);
		// Version 3 differs from the stored 2, so it applies, and 20 is above 8, so en rises.
		FreeItemsDLCControl.ParseServerData(Json("{'version':3,'numberOfItems':'en_20'}"));
		Assert.Equal(20, FreeItemsDLCControl.NumberOfFreeItems);
		// The saved string keeps en, none and ru, but not the de_99 entry from the earlier block.
		Assert.Equal("en_20_none_3_ru_12", MgLocalPrefsWrapper.GetString("FreeItems_numberOfItems", "", false));
	}

	[Fact]
	public void FreeItemsOfALanguageWithoutEntryTakeTheNoneValueAndSaveIt() {
		UseLang(MageAppUILang.ru);
		// Only a none entry is stored. ru has no entry of its own, so it falls back to none's 8,
		// and the test expects ru_8 to be written back.
		MgLocalPrefsWrapper.SaveString("FreeItems_numberOfItems", "none_8", false);
		FreeItemsDLCControl.ReadLocalData();
		Assert.Equal(8, FreeItemsDLCControl.NumberOfFreeItems);
		Assert.Contains("ru_8", MgLocalPrefsWrapper.GetString("FreeItems_numberOfItems", ""));
	}

	[Fact]
	public void LocalPrefsThatChangedAreWrittenOnPauseAndOnQuit() {
		// PurchaseTimer_seconds counts seconds of play in scene 1; the test reads it back after
		// each Restart.
		Start(1);
		Player.Run(2f);
		// Only this pause writes the changed value before the simulated kill; without it the
		// Restart would find nothing.
		Player.Pause(true);
		// killed in the background: only what the pause wrote is there
		Restart();
		Assert.Equal(2, MgLocalPrefsWrapper.GetInt("PurchaseTimer_seconds", 0));
		Start(1);
		Player.Run(3f);
		// Quit writes as well: the 2 seconds restored at start plus 3 more give 5.
		Player.Quit();
		Restart();
		Assert.Equal(5, MgLocalPrefsWrapper.GetInt("PurchaseTimer_seconds", 0));
	}

	[Fact]
	public void GameplayBlockKeepsSupportedLanguagesWithDefaults() {
		UseLang(MageAppUILang.en);
		// With nothing stored, ReadLocalData gives the defaults: a delay of 45 and in-app audio
		// on.
		GameplayDLCControl.ReadLocalData();
		Assert.Equal(45, GameplayDLCControl.DrawMoreAudioDelay);
		Assert.True(GameplayDLCControl.IsInAppAudioEnabled);
		int updates = 0;
		// The static callback is counted to show that one parsed block fires it once.
		GameplayDLCControl.UpdateDataFromServerEvent = () => updates++;

		// The de entries are dropped. ru has no server entry, so it keeps its defaults 1 and 45,
		// as the saved strings below show.
		GameplayDLCControl.ParseServerData(Json("{'version':1,'inAppAudio':'en_0_de_0','drawMoreAudio':'en_10_de_30'}"));
		Assert.Equal(1, updates);
		Assert.False(GameplayDLCControl.IsInAppAudioEnabled);
		Assert.Equal(10, GameplayDLCControl.DrawMoreAudioDelay);
		// en reads disabled at a delay of 10, while ru, keeping 45, reads enabled after the
		// restart.
		Assert.False(GameplayDLCControl.IsDrawMoreAudioEnabled);
		Assert.Equal("en_0_ru_1", MgLocalPrefsWrapper.GetString("Gameplay_inAppAudio", "", false));
		Assert.Equal("en_10_ru_45", MgLocalPrefsWrapper.GetString("Gameplay_drawMoreAudio", "", false));
		// Without this save the restart would lose both the merged strings and the stored version.
		MgLocalPrefsWrapper.TriggerSaveToFile();

		Restart();
		UseLang(MageAppUILang.ru);
		GameplayDLCControl.ReadLocalData();
		Assert.True(GameplayDLCControl.IsDrawMoreAudioEnabled);
		UseLang(MageAppUILang.en);
		Assert.False(GameplayDLCControl.IsInAppAudioEnabled);
		// Version 1 equals the version saved before the restart, so the block is skipped and the
		// delay stays 10.
		GameplayDLCControl.ParseServerData(Json("{'version':1,'drawMoreAudio':'en_11'}"));
		Assert.Equal(10, GameplayDLCControl.DrawMoreAudioDelay);
	}

	[Fact]
	public void VersionGateSkipsMissingAndRepeatedVersions() {
		// A missing version and a string "7" are both refused. A numeric 7 is new; the same 7
		// again is not. A lower 5 is accepted, so any change counts, not only a higher one.
		Assert.False(DataBlockVersion.CheckIfNewVersionIsAvailable(Json("{}"), "Block"));
		Assert.False(DataBlockVersion.CheckIfNewVersionIsAvailable(Json("{'version':'7'}"), "Block"));
		Assert.True(DataBlockVersion.CheckIfNewVersionIsAvailable(Json("{'version':7}"), "Block"));
		Assert.False(DataBlockVersion.CheckIfNewVersionIsAvailable(Json("{'version':7}"), "Block"));
		Assert.True(DataBlockVersion.CheckIfNewVersionIsAvailable(Json("{'version':5}"), "Block"));
		// ResetLocalData removes the stored "Block_version" key.
		DataBlockVersion.ResetLocalData("Block");
		Assert.False(MgLocalPrefsWrapper.HasKey("Block_version"));
	}

	[Fact]
	public void JsonHelpersParseOrFallBack() {
		Assert.True(LAJsonHelper.JsonObjIsNull(null));
		Assert.Equal(4, LAJsonHelper.ParseJsonInt(Json("{'a':4}")["a"]));
		// A string "4" is not converted; ParseJsonInt returns -1 for it.
		Assert.Equal(-1, LAJsonHelper.ParseJsonInt(Json("{'a':'4'}")["a"]));
		Assert.True(LAJsonHelper.ParseJsonBool(Json("{'a':true}")["a"]));
		// A number 1 with true passed as the second argument also yields true.
		Assert.True(LAJsonHelper.ParseJsonBool(Json("{'a':1}")["a"], true));
		Assert.Equal(MageAppUILang.ru, LAJsonHelper.ParseJsonEnum(Json("{'a':'ru'}")["a"], MageAppUILang.en));
		// An unknown name gives none, not the fallback; a non-string value gives the fallback en.
		Assert.Equal(MageAppUILang.none, LAJsonHelper.ParseJsonEnum(Json("{'a':'xx'}")["a"], MageAppUILang.en));
		Assert.Equal(MageAppUILang.en, LAJsonHelper.ParseJsonEnum(Json("{'a':3}")["a"], MageAppUILang.en));
		// The bare leading 7 goes under none and the x is dropped. Of the two en entries the
		// first, 20, is kept, so the keys come out in first-seen order: none, en, it.
		var dict = LAJsonHelper.ParseJsonStringIntoLangDictionary<int>(Json("{'a':'7_en_20_x_it_5_en_9'}")["a"]);
		Assert.Equal(new[] { MageAppUILang.none, MageAppUILang.en, MageAppUILang.it }, dict.Keys);
		Assert.Equal(20, dict[MageAppUILang.en]);
		// With string as the value type, the same kind of text parses to an empty dictionary.
		Assert.Empty(LAJsonHelper.ParseJsonStringIntoLangDictionary<string>(Json("{'a':'en_1'}")["a"]));
	}

	[Fact]
	public void LocalPrefsKeepTypedValuesAcrossAStartOnlyAfterASave() {
		MgLocalPrefsWrapper.SaveBool("b", true);
		MgLocalPrefsWrapper.SaveFloat("f", 1.5f);
		MgLocalPrefsWrapper.SaveEnum("e", MageAppUILang.ru);
		MgLocalPrefsWrapper.SaveString("s", "");
		// ResetString on a key that was never saved does not create it.
		MgLocalPrefsWrapper.ResetString("missing", "x");
		Assert.False(MgLocalPrefsWrapper.HasKey("missing"));
		// A saved empty string is returned as is, not replaced by the default.
		Assert.Equal("", MgLocalPrefsWrapper.GetString("s", "default"));
		MgLocalPrefsWrapper.SaveInt("i", 2);
		// An int saved under "i" is not read as a bool: GetBool returns false, not the true
		// default.
		Assert.False(MgLocalPrefsWrapper.GetBool("i", true));
		// Nothing was written to the file, so none of the saved keys survives.
		Restart();
		Assert.False(MgLocalPrefsWrapper.HasKey("b"));

		MgLocalPrefsWrapper.SaveBool("b", true);
		MgLocalPrefsWrapper.SaveFloat("f", 1.5f);
		MgLocalPrefsWrapper.SaveEnum("e", MageAppUILang.ru);
		// After a file save, bool, float and enum values come back with their types.
		MgLocalPrefsWrapper.TriggerSaveToFile();
		Restart();
		Assert.True(MgLocalPrefsWrapper.GetBool("b", false));
		Assert.Equal(1.5f, MgLocalPrefsWrapper.GetFloat("f", 0));
		Assert.Equal(MageAppUILang.ru, MgLocalPrefsWrapper.GetEnum("e", MageAppUILang.en));
	}

	[Fact]
	public void BundleInfoRecordsAreReplacedByNameAndWritten() {
		var cwd = Directory.GetCurrentDirectory();
		// Relative paths resolve under dataDir while the test runs. The old working directory is
		// restored in finally so later tests are not affected.
		Directory.CreateDirectory(dataDir);
		Directory.SetCurrentDirectory(dataDir);
		try {
			Player.ResourceRoots = new[] { Path.Combine(dataDir, "Assets/Resources") };
			var info = new BundleSyncInfo();
			// Constructing BundleSyncInfo is enough for the info file to exist at this path.
			Assert.True(File.Exists("Assets/Resources/Configuration/bundles_info.json"));
			info.UpdateInfo(new[] { new BundleRecordData { BundleName = "a" }, new BundleRecordData { BundleName = "b" } });
			info.Save();

			// A fresh instance loads the records saved by the first one before c is added.
			info = new BundleSyncInfo();
			info.UpdateInfo(new BundleRecordData { BundleName = "c" });
			info.Save();
			var text = File.ReadAllText("Assets/Resources/Configuration/bundles_info.json");
			Assert.Contains("\"a\"", text);
			// The test expects the file after the second save to hold a, but not c.
			Assert.DoesNotContain("\"c\"", text);
		}
		finally {
			Directory.SetCurrentDirectory(cwd);
		}
	}
}
