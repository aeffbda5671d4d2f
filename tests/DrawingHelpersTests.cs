using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The draw screen's helpers, on the draw screen as the example builds it.</summary>
public class DrawingHelpersTests : GameTest {
	GameObject screen;

	void Show() {
		screen = DrawScreen.Build(null);
		screen.SetActive(true);
		Player.Frame();
	}
	GameObject Part(string path) { return screen.transform.Find(path).gameObject; }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(expected == actual, "expected " + expected + ", got " + actual); }

	// The screen is fixed by the host; a test that needs another device sets it and puts it back.
	static void SetScreen(int width, int height) {
		typeof(Screen).GetProperty("width").SetValue(null, width);
		typeof(Screen).GetProperty("height").SetValue(null, height);
	}

	[Fact]
	public void BoardsCoverTheirMenusAndTheIPhoneXStripGoesOnOtherScreens() {
		Show();
		// Pencils 0.5 x 7 plus 0.5 each way, the sticking-out mark left out; buttons 1.5 x 4.5 plus 0.25 at menu scale 2.
		Near(new Vector3(45, 0, 1), Part("GUICamera/PencilsBoard").transform.position);
		Near(new Vector3(1, 7.5f, 1), Part("GUICamera/PencilsBoard").transform.localScale);
		Near(new Vector3(35, 0, 1), Part("GUICamera/BckgBoard").transform.position);
		Near(new Vector3(2, 5, 1), Part("GUICamera/BckgBoard").transform.localScale);
		Assert.Null(screen.transform.Find("GUICamera/IPhoneXStrip"));
		// Enabled again, the boards come out the same.
		var bounds = Part("GUICamera/GUIBounds").GetComponent<CalculateGUIBounds>();
		bounds.enabled = false;
		bounds.enabled = true;
		Near(new Vector3(1, 7.5f, 1), Part("GUICamera/PencilsBoard").transform.localScale);
	}

	[Fact]
	public void OnAnIPhoneXTheStripSpansTheBottomOfTheGuiViewUnlessThereIsNoGuiCamera() {
		SetScreen(2436, 1125);
		try {
			Show();
			// The home indicator takes 21 of 375 points: 0.56 of the 10 units the view is high.
			var strip = Part("GUICamera/IPhoneXStrip").transform;
			Near(new Vector3(40, -4.72f, 1), strip.position);
			Near(new Vector3(10 * 2436 / 1125f, 0.56f, 1), strip.localScale);

			Restart();
			screen = DrawScreen.Build(null);
			Part("GUICamera/GUIBounds").GetComponent<CalculateGUIBounds>().guiCamera = null;
			screen.SetActive(true);
			Player.Frame();
			Assert.Null(screen.transform.Find("GUICamera/IPhoneXStrip"));
		}
		finally { SetScreen(1024, 768); }
	}

	[Fact]
	public void FreeSpaceRunsFromTheLetterToThePencilsBoard() {
		Show();
		var freeSpace = Object.FindObjectOfType<GetFreeSpaceNextToLetter>();
		freeSpace.Calculate(Part("Letters/Letter"));
		// Letter x -3..1, y -2.5..3.5 under a camera 8 high; the GUI camera is 10 high at x 40; board's left edge 44.5.
		var rect = freeSpace.AreaRect;
		Assert.Equal(40.625, rect.x, 4);
		Assert.Equal(-3.75, rect.y, 4);
		Assert.Equal(3.625, rect.width, 4);
		Assert.Equal(8.75, rect.height, 4);
	}

	[Fact]
	public void BackgroundButtonsPutTheirTextureOnThePaper() {
		Show();
		var paper = Part("paper").GetComponent<Renderer>();
		Player.Tap(Part("GUICamera/BckgMenu/BckgButton2"));
		Player.Frame();
		Assert.Equal("paper_green", paper.material.mainTexture.name);
		Player.Tap(Part("GUICamera/BckgMenu/BckgButton1"));
		Player.Frame();
		Assert.Equal("paper_blue", paper.material.mainTexture.name);
	}

	[Fact]
	public void WithoutPaperTheButtonsDoNothing() {
		screen = DrawScreen.Build(null);
		Object.Destroy(Part("paper"));
		Player.Frame();
		screen.SetActive(true);
		Player.Frame();
		Player.Tap(Part("GUICamera/BckgMenu/BckgButton2"));
		Player.Frame();
		Assert.Contains("SafeCompHandler: no active object 'paper'", Output);
		Assert.DoesNotContain("Exception", Output);
	}

	// The round's letter: its contour prefab placed on the draw screen, as the game places it.
	ContourDrawable Contour(string path) {
		var letter = Object.Instantiate(Resources.Load<GameObject>(path), Part("Letters").transform);
		Player.Frame();
		return letter.GetComponent<ContourDrawable>();
	}

	[Fact]
	public void TheTintTakesThePaintedColourWhileAtRest() {
		Show();
		var letter = Contour("Letters/Contours/uni/A");
		var tint = letter.transform.Find("LetterColor");
		letter.Paint(new Color32(255, 0, 0, 255));
		Player.Frame();
		Assert.Equal(new Color(1, 0, 0, 0.8f), tint.GetComponent<Renderer>().material.color);
		tint.localPosition = new Vector3(1, 0, 0);
		letter.Paint(new Color32(0, 255, 0, 255));
		Player.Frame();
		Assert.Equal(new Color(1, 0, 0, 0.8f), tint.GetComponent<Renderer>().material.color);
		tint.localPosition = Vector3.zero;
		Player.Frame();
		Assert.Equal(new Color(0, 1, 0, 0.8f), tint.GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void MarkerScaleAndPaintVolumeApplyAndAreKept() {
		Show();
		var settings = Object.FindObjectOfType<ContourAnalyzisSettings>();
		Assert.Equal(0.8f, settings.MarkerScale);
		Assert.Equal(0.5f, settings.PaintSoundDecay);
		Player.ClickGUI("2.5");
		Player.Frame();
		Assert.Equal(2.5f, settings.MarkerScale);
		PlayerPrefs.SetFloat("paintVolume", 0.3f);
		Player.Quit();

		Restart();
		Show();
		settings = Object.FindObjectOfType<ContourAnalyzisSettings>();
		Assert.Equal(2.5f, settings.MarkerScale);
		Assert.Equal(0.3f, settings.PaintSoundDecay);
	}

	[Theory]
	[InlineData(MageAppUILang.en, "Letters/Contours/uni/B", "Paintings/Letter2_en")]
	[InlineData(MageAppUILang.ru, "Letters/Contours/ru/2", "Paintings/Letter2")]
	public void PaintingsOutsideRussianAreSavedPerLanguage(MageAppUILang lang, string prefab, string path) {
		AppState.instance.currentLang = lang;
		Show();
		Assert.Equal(path, Contour(prefab).deriv_info.SrcPath);
	}

	[Fact]
	public void APaintingCountsOnceLoadedAndNoObjectHasNone() {
		Show();
		var letters = Part("Letters");
		Contour("Letters/Contours/uni/A");
		Assert.False(ObjectDrawState.UserPaintingExists(letters, true));
		Directory.CreateDirectory(Path.Combine(dataDir, "Paintings"));
		File.WriteAllBytes(Path.Combine(dataDir, "Paintings", "Letter1_en.png"), new byte[] { 0x89 });
		// Saved after the letter loaded: seen only when loading is forced.
		Assert.False(ObjectDrawState.UserPaintingExists(letters));
		Assert.True(ObjectDrawState.UserPaintingExists(letters, true));
		Assert.False(ObjectDrawState.UserPaintingExists(null, true));
	}
}
