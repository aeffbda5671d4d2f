/*
 * Plays rounds on scene 1 through Player, using taps, single frames and timed runs, then checks
 * scene objects, GameProgress and what was printed to Output. StartGameAt sets English, the
 * current letter and optionally its completion, and reads the local DLC data before loading. Lines
 * reads the scenario text a ScenarioPlayer holds once the game has edited it, so tests can check
 * inserted waits, voices and camera moves. Voices writes WAV clips of chosen lengths under dataDir
 * and puts that folder ahead of the existing resource roots.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The letter choice, the game round and its scenario edits, on scene 1 of the start.</summary>
public class GameRoundTests : GameTest {
	static GameObject Find(string path) { return GameObject.Find(path); }
	static string[] Lines(string path) { return ScenarioPlayer.FindObject(path).GetComponent<ScenarioPlayer>().source_code.lines; }

	void Tap(string path) {
		Player.Tap(Find(path));
		Player.Frame();
	}

	/// <summary>
	/// Takes name and length pairs: ("Turkey_09", "2") writes Sounds/en/Turkey_09.wav lasting 2
	/// seconds. Lengths parse with the invariant culture, so "2.5" reads alike on every locale.
	/// </summary>
	void Voices(params string[] clipsAndSeconds) {
		var root = Path.Combine(dataDir, "Res");
		for (int i = 0; i < clipsAndSeconds.Length; i += 2) {
			var file = Path.Combine(root, "Sounds", "en", clipsAndSeconds[i] + ".wav");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			ScenarioToolsTests.WriteWav(file, float.Parse(clipsAndSeconds[i + 1], System.Globalization.CultureInfo.InvariantCulture));
		}
		Player.ResourceRoots = new[] { root }.Concat(Player.ResourceRoots).ToArray();
	}

	void StartGameAt(int letter, bool completed) {
		AppState.instance.currentLang = MageAppUILang.en;
		GameProgress.SetCurrentLetterIndex(letter);
		if (completed) GameProgress.RegisterLetterState(letter, true);
		GameplayDLCControl.ReadLocalData();
		FreeItemsDLCControl.ReadLocalData();
		// With loadStartScreen off, scene 1 opens straight into the round for the current letter.
		GameScreensSwitcher.loadStartScreen = false;
		Start(1);
	}

	[Fact]
	public void TappingALetterLocksSavesPlaysItsCopyAndLoadsTheGame() {
		GameplayDLCControl.ReadLocalData();
		Start(1);
		Player.Run(0.5f);
		Tap("Letter3");
		Assert.True(StartScreenController.lockTouch);
		Assert.Equal(3, GameProgress.GetCurrentLetterIndex());
		Assert.NotNull(Find("PersInGrid(Clone)"));
		// Touch is locked after the first tap, so Letter4 changes nothing and letter 3 stays
		// current.
		Tap("Letter4");
		Assert.Equal(3, GameProgress.GetCurrentLetterIndex());
		Player.Run(0.6f);
		Assert.Contains("Analytics Letters_en {unlocked=en_3}", Output);
		Player.Run(1f);
		Assert.NotNull(Find("DrawScreen"));
		Assert.NotNull(Find("PersContainer/MASHINKA(Clone)"));
	}

	[Fact]
	public void WithNoProgressTheIntroJumpsToDrawingThenLetterAndDanceReplayUntilNext() {
		StartGameAt(1, false);
		var draw = Lines("PersContainer/AIRPLANE(Clone)/DRAW");
		Assert.Equal("goto @gameIntro", draw[0]);
		int label = System.Array.IndexOf(draw, "@gameIntro");
		Assert.Equal("anim MainCamera CamDraw speed=100", draw[label + 1]);
		Assert.Equal("letterPath = Letters/Plain/uni/A", Output.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("letterPath")));
		Assert.NotNull(ScenarioPlayer.FindObject("PlainPlace/A(Clone)"));
		// By 1.2 s the character's drawing has begun and letter 1 counts as done.
		Player.Run(1.2f);
		Assert.Contains("drawing_pers=pers_start", Output);
		Assert.True(GameProgress.GetLetterProgress(1));
		Player.Run(25f);
		// Counts letter_start lines by splitting Output, which gives one more piece than there are
		// matches.
		int letters = Output.Split("drawing_pers=letter_start").Length - 1;
		Assert.Equal(1, letters);
		Assert.Contains("drawing_pers=dance_end", Output);

		Tap("NextButton");
		Assert.Contains("Analytics GameMode {repeats_letter=", Output);
		Player.Run(1f);
		Assert.Equal(2, GameProgress.GetCurrentLetterIndex());
		Assert.NotNull(Find("PersContainer/BUG(Clone)"));
	}

	[Fact]
	public void ACompletedLetterOffersTheChoiceOfMode() {
		StartGameAt(2, true);
		Assert.NotNull(Find("DrawPersButton"));
		Tap("DrawLetterButton");
		Assert.Contains("Analytics GameMode {touch=draw_letter_btn}", Output);
		var pre = Lines("PreLetterScen");
		Assert.Contains("anim MainCamera CamDraw speed=10", pre);
		Assert.Contains("customanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=0", pre);
		Assert.Contains("voice Bug_09", pre);
		Player.Run(4f);
		Assert.Contains("drawing_letter=letter_start", Output);
	}

	[Fact]
	public void ScenarioEditsTakeVoiceNumbersAndWaitsFromTheClips() {
		// Clips of 2, 3 and 2 seconds; the waits checked below, 3.2 and 2.2, each exceed a clip
		// length by 0.2.
		Voices("Turkey_09", "2", "Turkey_10", "3", "Turkey_12", "2");
		StartGameAt(20, false);
		// INDYUK's voices are Turkey's, one number later: the letter is shown for the voice before the intro one.
		var letter = Lines("LetterScen");
		Assert.Contains("wait 3.2", letter);
		Assert.Contains("voice Turkey_11", letter);
		Assert.Contains("voice Turkey_12", letter);
		var next = Lines("NextLetterScen");
		Assert.Equal("wait 2.2", next[0]);
		Assert.StartsWith("voice ", next[1]);
		Assert.Equal("[nextVoiceoverCounter] := [nextVoiceoverCounter] + 1", next[2]);
		var play = Lines("PersContainer/INDYUK(Clone)/PLAY");
		Assert.Equal("customanim MainCamera Caltavel_SuperCamera.CamPos 0,-2,-10 0,0,-10 time=1", play[0]);
		Assert.Equal("customanim MainCamera Caltavel_SuperCamera.CamPos 0,-2,-10 0,0,-10 time=1 async", play[2]);

		Player.Run(1.2f);
		var draw = Lines("PersContainer/INDYUK(Clone)/DRAW");
		Assert.Contains("setactive PersAnimHint 1", draw);
		Assert.Contains("broadcast RegisterLetter", draw);
		// 30% of the loaded voice before the camera move, then the rest of the voice after the timelines.
		Assert.Contains("wait 0.6", draw);
		// Any line whose parsed wait is 1.1 within 0.01 matches; the tolerance allows for float
		// parsing.
		Assert.Contains(draw, l => System.Math.Abs(ScenarioTools.ParseWaitComand(l, 0) - 1.1f) < 0.01f);
		Assert.Contains("customanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=0.9 async", draw);
		var hint = Lines("PersAnimHint");
		Assert.Contains("voice Turkey_03 sync=1", hint);
		// A voice ending in 12 or 13, for any character, passes.
		Assert.Contains(hint, l => System.Text.RegularExpressions.Regex.IsMatch(l, "^voice [A-Za-z_]+_1[23]$"));
	}

	[Fact]
	public void NextPastTheFreeLettersGoesToTheFullVersionOffer() {
		// Letter 6 is done and Next would go past it. The current letter stays 6, the start screen
		// returns with the full-version flag cleared, and the test store declines the purchase.
		StartGameAt(6, true);
		Tap("NextButton");
		Player.Run(1f);
		Assert.Equal(6, GameProgress.GetCurrentLetterIndex());
		Assert.NotNull(Find("StartScreen"));
		Assert.False(StartScreenController.showGetFullVersionView);
		Assert.Contains("UnityIAP: purchase of com.example.letters.alphabet_en failed", Output);
	}

	[Fact]
	public void AfterTheLastLetterNextReturnsWithTheFinalEffect() {
		AppState.instance.currentLang = MageAppUILang.en;
		// Letters 1 to 25 are done and 26 is not, and all content is unlocked, so the round on 26
		// is the last one.
		for (int i = 1; i <= 26; i++) GameProgress.RegisterLetterState(i, i != 26);
		AppSettings.instance.customInApp.unlockAllContent = true;
		StartGameAt(26, false);
		Player.Run(3f);
		Assert.True(GameProgress.GetLetterProgress(26));
		Tap("NextButton");
		Player.Run(1f);
		Assert.NotNull(Find("StartScreen/FinalEffect"));
		Assert.Equal(26, GameProgress.GetCurrentLetterIndex());
	}

	[Fact]
	public void ALetterPaintedInARoundCountsForItsCellAfterARestart() {
		StartGameAt(2, false);
		Player.Run(1f);
		// Paints the contour in code; after the restart only letter 2 counts as done.
		Find("ContourPlace").GetComponentInChildren<ContourDrawable>(true).Paint(new Color32(200, 30, 30, 255));
		Tap("HomeButton");
		Player.Quit();

		Restart();
		Start(1);
		Assert.True(GameProgress.GetLetterProgress(2));
		Assert.False(GameProgress.GetLetterProgress(1));
	}

	[Fact]
	public void TheHintHandShowsItsCyclesThenTheBlueTraceTakesOver() {
		StartGameAt(1, false);
		// The hand is shown at 5 s and is replaced by the blue trace by 6 s.
		Player.Run(5f);
		Assert.NotNull(Find("HintHand"));
		Assert.Null(Find("HintBlue"));
		Player.Run(1f);
		Assert.Null(Find("HintHand"));
		Assert.NotNull(Find("HintBlue"));
	}

	[Fact]
	public void HomeAndEscapeOfferTheRatePromptOnlyAfterTheCharacterIsDrawn() {
		RateUIViewDLCControl.ReadLocalData();
		RateUIViewDLCControl.ParseServerData(new JSONObject("{\"version\":1,\"startFreq\":1}"));
		StartGameAt(3, true);
		// Home right after the start of a completed letter goes back with no rate prompt.
		Tap("HomeButton");
		Assert.Null(Find("RateDialog"));
		Player.Run(1f);
		Assert.NotNull(Find("StartScreen"));

		StartGameAt(4, false);
		// After 3 s of letter 4's round, Escape brings up the prompt and hides the game buttons.
		Player.Run(3f);
		Player.KeyUp(KeyCode.Escape);
		Player.Run(0.1f);
		Assert.NotNull(Find("RateDialog"));
		Assert.Null(Find("GameButtons"));
		Tap("NoButton");
		Player.Run(1f);
		Assert.NotNull(Find("StartScreen"));
	}

	[Fact]
	public void CharacterTestSceneRunsTheTappedCharactersDrawingAndGoesBack() {
		// Scene 2 is the character test scene. Tapping a character's button plays its drawing with
		// the CamPlay camera clip.
		Start(2);
		Tap("KOSHKA");
		Player.Run(0.6f);
		Assert.NotNull(Find("PersContainer/KOSHKA(Clone)"));
		Assert.NotNull(Find("DRAW(Clone)"));
		Assert.NotNull(Camera.main.GetComponent<Animation>().GetClip("CamPlay"));
		Tap("HomeButton");
		Player.Run(0.6f);
		Assert.NotNull(Find("TestStartScreen"));
		Assert.Null(Find("PersContainer"));

		// A button named after no character: nothing plays, and Home still goes back.
		Find("KOSHKA").name = "KOSHKA (1)";
		Tap("KOSHKA (1)");
		Player.Run(0.6f);
		Assert.Null(Find("DRAW(Clone)"));
		Assert.DoesNotContain("Exception", Output);
		Tap("HomeButton");
		Player.Run(0.6f);
		Assert.NotNull(Find("TestStartScreen"));
	}
}
