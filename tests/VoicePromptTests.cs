using System.IO;
using UnityEngine;
using Xunit;

/// <summary>MainVoiceController on scene 1 of the start: the timed "draw more" prompt and the in-app view's prompt.</summary>
public class VoicePromptTests : GameTest {
	static AudioSource Voice { get { return GameObject.Find("MainVoice").GetComponent<AudioSource>(); } }
	static bool Plays(string clip) { return Voice.isPlaying && Voice.clip.name == clip; }

	// The Gameplay block as the server sends it (the start-up data hands it over), and a painted letter when asked.
	void StartGame(int delay, bool painted, string inAppAudio = "1") {
		if (painted) {
			Directory.CreateDirectory(Path.Combine(dataDir, "Paintings"));
			File.WriteAllText(Path.Combine(dataDir, "Paintings/Letter2_en.png"), "");
		}
		GameplayDLCControl.ParseServerData(new JSONObject("{\"version\":1,\"drawMoreAudio\":\"en_" + delay + "\",\"inAppAudio\":\"en_" + inAppAudio + "\"}"));
		Start(1);
	}

	[Fact]
	public void DrawMorePlaysAfterTheDelayThenAfterDelayAndClipAndFadesAndRestartsOnEnable() {
		StartGame(12, true);
		Player.Run(11.5f);
		Assert.False(Voice.isPlaying);
		Player.Run(1f);
		Assert.True(Plays("MAIN_05"));
		Player.Run(13f);
		Assert.False(Voice.isPlaying);
		Player.Run(1f);
		Assert.True(Plays("MAIN_05"));

		MainVoiceController.Instance.Enable(false);
		Player.Run(0.25f);
		Assert.InRange(Voice.volume, 0.3f, 0.7f);
		Player.Run(0.35f);
		Assert.False(Voice.isPlaying || Voice.enabled);
		Assert.Equal(1f, Voice.volume);
		MainVoiceController.Instance.Enable(true);
		Player.Run(11.5f);
		Assert.False(Voice.isPlaying);
		Player.Run(1f);
		Assert.True(Plays("MAIN_05"));

		// The in-app view opened while it plays: the view's prompt follows the fade.
		Player.Tap(GameObject.Find("LockButton"));
		Player.Run(0.7f);
		Assert.True(Plays("MAIN_09"));
	}

	[Fact]
	public void DrawMoreNeedsADelayAboveTenAndAPaintedLetter() {
		// Voiceover switched off and on again keeps to the same conditions.
		foreach (var (delay, painted, plays, reEnabled) in new[] { (10, true, false, false), (11, false, false, false), (11, true, true, false), (11, false, false, true) }) {
			Restart(() => { if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true); });
			StartGame(delay, painted);
			if (reEnabled) {
				MainVoiceController.Instance.Enable(false);
				MainVoiceController.Instance.Enable(true);
			}
			Player.Run(11.5f);
			Assert.Equal(plays, Plays("MAIN_05"));
		}

		// A server update that turns the prompt off during its countdown: it does not come.
		Restart(() => { if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true); });
		StartGame(11, true);
		Player.Run(5f);
		GameplayDLCControl.ParseServerData(new JSONObject("{\"version\":2,\"drawMoreAudio\":\"en_10\",\"inAppAudio\":\"en_1\"}"));
		Player.Run(7f);
		Assert.False(Voice.isPlaying);
	}

	[Fact]
	public void GameplayBlockCanSilenceTheInAppPrompt() {
		StartGame(45, false, "0");
		Player.Frame();
		Player.Tap(GameObject.Find("LockButton"));
		Player.Run(0.2f);
		Assert.NotNull(GameObject.Find("InAppView"));
		Assert.False(Voice.isPlaying);
	}
}
