/*
 * Unit checks of ScenarioTools' line helpers. They split off indentation, parse wait lines, invert
 * setactive lines, and recognise and rewrite MainCamera anim and customanim lines. They also
 * compute animation lengths from clips and voiceover lengths from wav files. WriteWav builds the
 * silent PCM file the voiceover check reads.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules GameController's scenario edits rest on.</summary>
public class ScenarioToolsTests : GameTest {
	[Fact]
	public void LinesKeepTheirTabAndReadWaitsAndSetactives() {
		// The tab is all leading whitespace, tabs and spaces alike.
		Assert.Equal("\t  ", ScenarioTools.GetLineTab("\t  wait 2"));
		Assert.Equal("wait 2", ScenarioTools.RemoveLineTab("\t  wait 2"));
		Assert.Equal(2.5f, ScenarioTools.ParseWaitComand("  wait 2.5", 0f));
		// A line that is not a wait, or a wait without a number, returns the passed fallback.
		Assert.Equal(-1f, ScenarioTools.ParseWaitComand("  voice X_01", -1f));
		Assert.Equal(-1f, ScenarioTools.ParseWaitComand("wait later", -1f));
		// The indentation is kept, and lines that are not setactive come back unchanged.
		Assert.Equal("\tsetactive Hand 1", ScenarioTools.InvertSetactiveCommand("\tsetactive Hand 0", 1));
		Assert.Equal("wait 1", ScenarioTools.InvertSetactiveCommand("wait 1", 1));
	}

	[Fact]
	public void MainCameraLinesAreToldApartAndEditedInPlace() {
		const string custom = "\tcustomanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=1";
		Assert.True(ScenarioTools.CheckIfLineIsAboutMainCamAnim("  anim MainCamera Zoom"));
		Assert.False(ScenarioTools.CheckIfLineIsAboutMainCamAnim("anim ChosenPers Zoom"));
		// A customanim line is not a plain anim line. The "super" check holds only when the target
		// is Caltavel_SuperCamera, not Camera.orthographicSize.
		Assert.False(ScenarioTools.CheckIfLineIsAboutMainCamAnim(custom));
		Assert.True(ScenarioTools.CheckIfLineIsAboutMainCamCustomAnim(custom));
		Assert.True(ScenarioTools.CheckIfLineIsAboutMainCamSuperCustomAnim(custom));
		Assert.False(ScenarioTools.CheckIfLineIsAboutMainCamSuperCustomAnim("customanim MainCamera Camera.orthographicSize 5 4 time=1"));

		// time=0.9 goes in, then async is appended at the end.
		Assert.Equal("\tcustomanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=0.9 async",
			ScenarioTools.SetAsyncToMainCameraCustomAnim(ScenarioTools.SetTimeToMainCameraCustomAnim(custom, 0.9f), true));
		// Reversing swaps the from and to positions, sets time=2, and drops async because false is
		// passed.
		Assert.Equal("\tcustomanim MainCamera Caltavel_SuperCamera.CamPos 0,-2,-10 0,0,-10 time=2",
			ScenarioTools.ReverseMainCameraCustomAnim(custom + " async", 2f, false));
		// When async is already there, time is inserted before it.
		Assert.Equal("customanim MainCamera Camera.orthographicSize 5 4 time=0 async",
			ScenarioTools.SetTimeToMainCameraCustomAnim("customanim MainCamera Camera.orthographicSize 5 4 async", 0f));
		// The speed is replaced and async removed. A line not about MainCamera is returned
		// untouched.
		Assert.Equal("  anim MainCamera Zoom speed=100", ScenarioTools.SetSpeedAndAsyncToMainCamAnim("  anim MainCamera Zoom speed=2 async", 100f, false));
		Assert.Equal("anim ChosenPers Zoom", ScenarioTools.SetSpeedAndAsyncToMainCamAnim("anim ChosenPers Zoom", 100f, true));
	}

	[Fact]
	public void LengthsComeFromClipsAndVoicesOrDefaults() {
		var pers = new GameObject("Pers", typeof(Animation));
		pers.GetComponent<Animation>().AddClip(new AnimationClip { name = "Jump", length = 3 }, "Jump");
		// With speed=2 and the second argument true, the 3 s clip gives 1.5.
		Assert.Equal(1.5f, ScenarioTools.GetAnimLength("anim Pers Jump speed=2 async", true, false, 0f));
		Assert.Equal(3f, ScenarioTools.GetAnimLength("anim Pers Jump", false, false, 0f));
		// A missing clip or a missing object gives the passed fallback.
		Assert.Equal(-1f, ScenarioTools.GetAnimLength("anim Pers Fall", false, false, -1f));
		Assert.Equal(-1f, ScenarioTools.GetAnimLength("anim Nobody Jump", false, false, -1f));
		// A customanim's length comes from its time= value.
		Assert.Equal(0.9f, ScenarioTools.GetAnimLength("customanim MainCamera Camera.orthographicSize 5 4 time=0.9 async", true, true, 0f));
		ScenarioTools.SetGameObjectVarValue("ChosenPers", pers);
		// ChosenPers resolves to the object set under that name.
		Assert.Equal(3f, ScenarioTools.GetAnimLength("anim ChosenPers Jump", false, false, 0f));

		var sounds = Path.Combine(dataDir, "Sounds", "en");
		Directory.CreateDirectory(sounds);
		WriteWav(Path.Combine(sounds, "Koshka_10.wav"), 1.25f);
		Player.ResourceRoots = new[] { dataDir };
		// The voiceover is read from Sounds/en under the resource roots, compared to three decimal
		// places. A missing file gives 0.
		Assert.Equal(1.25f, ScenarioTools.GetVoiceoverLength("Koshka_10"), 3);
		Assert.Equal(0f, ScenarioTools.GetVoiceoverLength("Koshka_11"));
	}

	internal static void WriteWav(string path, float seconds) {
		// Mono 16-bit at 8000 Hz takes 2 bytes per sample: 1.25 s gives 10000 samples, or 20000
		// bytes.
		int rate = 8000, bytes = (int)(rate * seconds) * 2;
		using (var w = new BinaryWriter(File.Create(path))) {
			// The RIFF size is 36 plus the data bytes. The 16-byte fmt chunk declares PCM format
			// 1, one channel, a byte rate of rate * 2, a block align of 2 and 16 bits.
			w.Write("RIFF".ToCharArray()); w.Write(36 + bytes); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(bytes); w.Write(new byte[bytes]);
		}
	}
}
