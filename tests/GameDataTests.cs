/*
 * Checks the static data the game starts from: settings and the one-time app tag, the choice of UI
 * language, alphabet lookups, hint voice-over draws, prefab loading and per-language progress.
 * UseLang switches language by writing AppState directly. Restart stands for a new launch that
 * resets statics but keeps dataDir. Pointing Player.ResourceRoots only at dataDir puts the files
 * written there in place of the shipped assets.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The settings, the alphabets, the letter prefabs and the progress the game rests on.</summary>
public class GameDataTests : GameTest {
	static void UseLang(MageAppUILang lang) { AppState.instance.currentLang = lang; }

	[Fact]
	public void SettingsComeFromTheShippedAssetOrDefaultToAnEmptyOne() {
		var info = AppSettings.instance.appInfo;
		Assert.Equal(MageAppType.freemium, info.activeAppType);
		Assert.Equal("com.example.letters.freemium", info.bundleIdentifier);
		Assert.Equal("com.example.letters.paid", info.GetBundleIdentifier(MageAppType.paid));
		// The full version's short id and app id name the same edition.
		Assert.Equal("com.example." + info.fullVersionShortBundleId, info.fullVersionAppId);
		Assert.Equal("1.2.0.0", info.bundleVersion);
		Assert.True(AppSettings.instance.ui.supportedLang[MageAppUILang.ru]);
		Assert.False(AppSettings.instance.ui.supportedLang[MageAppUILang.de]);

		// The app tag is set once; an empty tag or a second one is refused.
		info.UpdateAppTag("");
		info.UpdateAppTag("letters");
		info.UpdateAppTag("other");
		Assert.Equal("letters", info.appTag);

		// Nothing was written to dataDir, so no settings asset is found and AppSettings falls back
		// to a new one, whose defaults are the paid type and version 1.0.0.0.
		Restart(() => Player.ResourceRoots = new[] { dataDir });
		Assert.Equal(MageAppType.paid, AppSettings.instance.appInfo.activeAppType);
		Assert.Equal("1.0.0.0", AppSettings.instance.appInfo.bundleVersion);
	}

	[Fact]
	public void LanguageIsTheDeviceOneWhenSupportedAndIsKept() {
		// German is unsupported in the shipped settings, so the start falls back to English;
		// Russian is supported and is taken.
		System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "German");
		Restart();
		Assert.Equal(MageAppUILang.en, AppStateProxy.CurrentLang);
		System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Russian");
		Restart();
		Assert.Equal("ru", AppStateProxy.CurrentLangStr);
		// A language set in play wins over the device's Russian on the next start.
		UseLang(MageAppUILang.en);
		Restart();
		Assert.Equal(MageAppUILang.en, AppStateProxy.CurrentLang);
		System.Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
	}

	[Fact]
	public void AlphabetsAnswerForEnglishAndRussian() {
		UseLang(MageAppUILang.en);
		Assert.Equal("A", Alphabets.GetLetterName(1));
		Assert.Equal("A", Alphabets.TryToGetUniversalLetter(1));
		Assert.Equal("INDYUK", Alphabets.GetPersPrefabName(20));
		Assert.Equal("Turkey", Alphabets.GetPersAudioPrefix(20));
		Assert.Equal(11, Alphabets.GetLetterAudioIntroIndex(20));
		Assert.Equal(Vector3.one, Alphabets.GetLetterLangScale(1));
		// English has letters 1 to 26; index 27 gives an empty name and the unit scale, not an
		// error.
		Assert.Equal(string.Empty, Alphabets.GetLetterName(27));
		Assert.Equal(Vector3.one, Alphabets.GetLetterLangScale(27));

		UseLang(MageAppUILang.ru);
		// Russian letters are named by their index, and index 5 has no universal counterpart, so
		// it gives an empty string.
		Assert.Equal(33, AlphabetsData.AlphabetLength);
		Assert.Equal("5", Alphabets.GetLetterName(5));
		Assert.Equal(string.Empty, Alphabets.TryToGetUniversalLetter(5));
		Assert.Equal("AKULA", Alphabets.GetPersPrefabName(1));
		Assert.False(string.IsNullOrEmpty(Alphabets.CurrentLangPersWithNextPersPhrase));
	}

	[Fact]
	public void HintNamesAreDrawnWithoutRepeatsUntilAllAreUsed() {
		UseLang(MageAppUILang.en);
		var names = new HashSet<string>();
		// Twenty-six English draws are all distinct, and the 27th is one already drawn: names
		// repeat only after all are used.
		for (int i = 0; i < 26; i++) Assert.True(names.Add(Alphabets.GetHintVoiceoverName()));
		Assert.Contains("Turkey_13", names);
		Assert.Contains(Alphabets.GetHintVoiceoverName(), names);

		// Letters whose characters have neither a hint nor a next-letter phrase give no name.
		Directory.CreateDirectory(Path.Combine(dataDir, "LangData"));
		// A one-letter English alphabet whose entry holds just a letter and a character, so there
		// is no hint or next-letter data to draw from.
		File.WriteAllText(Path.Combine(dataDir, "LangData", "AlphabetsData.asset"), "{\"_enAlphabetContainer\":{\"letters\":[{\"letter\":\"A\",\"pers\":\"AIRPLANE\"}]}}");
		Restart(() => Player.ResourceRoots = new[] { dataDir });
		UseLang(MageAppUILang.en);
		Assert.Equal(string.Empty, Alphabets.GetHintVoiceoverName());
		Assert.Equal(string.Empty, Alphabets.CurrentLangPersWithNextPersPhrase);
	}

	[Fact]
	public void LettersComeFromThePoolOrFromResources() {
		UseLang(MageAppUILang.en);
		var pool = new GameObject("Pool").transform;
		// The first load instantiates into the pool under the bare name; the second finds that
		// child and returns the same object.
		var letter = PrefabLoader.LoadPlainLetterPrefab(2, pool);
		Assert.Equal("B", letter.name);
		Assert.Same(pool, letter.transform.parent);
		Assert.NotNull(letter.GetComponent<MeshRenderer>());
		Assert.Same(letter, PrefabLoader.LoadPlainLetterPrefab(2, pool));
		Assert.Equal("B", PrefabLoader.LoadContourLetterPrefab(2).name);

		var pers = new GameObject("BUG");
		pers.transform.SetParent(pool);
		// Characters are looked up among the pool's children by name: index 2's BUG is there,
		// index 3's is not, so the result is null.
		Assert.Same(pers, PrefabLoader.LoadPers(2, pool));
		Assert.Null(PrefabLoader.LoadPers(3, pool));

		UseLang(MageAppUILang.ru);
		Assert.Equal("5(Clone)", PrefabLoader.LoadPlainLetterPrefab(5).name);
		Assert.Equal("7", PrefabLoader.LoadContourLetterPrefab(7).name);
	}

	[Fact]
	public void CurrentLetterIsKeptPerLanguage() {
		UseLang(MageAppUILang.ru);
		GameProgress.SetCurrentLetterIndex(7);
		UseLang(MageAppUILang.en);
		Assert.Equal(1, GameProgress.GetCurrentLetterIndex());
		GameProgress.SetCurrentLetterIndex(3);
		// Writes the prefs to file so both languages' values survive the restart.
		MgLocalPrefsWrapper.TriggerSaveToFile();

		Restart();
		Assert.Equal(3, GameProgress.GetCurrentLetterIndex());
		UseLang(MageAppUILang.ru);
		Assert.Equal(7, GameProgress.GetCurrentLetterIndex());
	}

	[Fact]
	public void ProgressIsCollectedOncePerLanguageThenFlagsTheLastLetter() {
		UseLang(MageAppUILang.en);
		int finished = 0;
		GameProgress.FinishGettingLangProgressEvent = () => finished++;
		Assert.True(GameProgress.IsEmpty);
		// Indices 0 and 27 lie outside 1..26 and leave collection unfinished, as the check at the
		// top of the loop shows.
		GameProgress.RegisterLetterState(0, true);
		GameProgress.RegisterLetterState(27, true);
		for (int i = 1; i <= 26; i++) {
			Assert.True(GameProgress.NeedToGetLangProgress);
			GameProgress.RegisterLetterState(i, i != 26);
		}
		// The finish event fires once, after the 26th letter, which is registered as not done.
		Assert.Equal(1, finished);
		Assert.False(GameProgress.NeedToGetLangProgress);
		Assert.True(GameProgress.GetLetterProgress(25));
		Assert.False(GameProgress.GetLetterProgress(26));
		Assert.False(GameProgress.CompletedLastLetter);

		GameProgress.RegisterLetterState(26, true);
		// CompletedLastLetter is true once after letter 26 is done, then false on the next read.
		Assert.True(GameProgress.CompletedLastLetter);
		Assert.False(GameProgress.CompletedLastLetter);
		UseLang(MageAppUILang.ru);
		Assert.True(GameProgress.IsEmpty);
		Assert.True(GameProgress.NeedToGetLangProgress);
	}
}
