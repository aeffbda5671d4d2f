/*
 * Exercises scene 1. Volume sliders show their values, apply them and persist through Quit. Debug
 * toggles mirror static flags, and a GUI button clears PlayerPrefs. Caltavel_SuperCamera fits the
 * orthographic size to a rect with boards while its clip plays. Scene helpers handle scale, the
 * event system, the screen collider, a single persistent object, a fixed-step coroutine and
 * movement synced to an animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene 1 of the start: settings and debug controls, the camera fit and the scene helpers.</summary>
public class SceneOneTests : GameTest {
	/// <summary>
	/// If no object has the name, GameObject.Find returns null and the GetComponent call throws.
	/// </summary>
	T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	[Fact]
	public void VolumesShowApplyAndSurviveANewStart() {
		Start(1);
		Find<Slider>("MusicSlider").value = 0.3f;
		Find<Slider>("PaintSlider").value = 0.7f;
		Player.Frame();
		// The music value shows on a TextMesh and the paint value on a UI Text, both with two
		// decimals.
		Assert.Equal("0.30", Find<TextMesh>("MusicValue").text);
		Assert.Equal(0.3f, Find<AudioSource>("BackgroundMusic").volume);
		Assert.Equal("0.70", Find<Text>("PaintValue").text);
		// Quit writes the prefs, so the restart restores the slider and both labels.
		Player.Quit();

		Restart();
		Start(1);
		Player.Frame();
		Assert.Equal(0.3f, Find<Slider>("MusicSlider").value);
		Assert.Equal("0.30", Find<TextMesh>("MusicValue").text);
		Assert.Equal("0.70", Find<Text>("PaintValue").text);
	}

	[Fact]
	public void TogglesShowTheirStaticChoiceAndDeleteAllClearsPrefs() {
		// The static flags are set before Start, so the toggles read them when the scene comes up.
		EnableFinalEffect.finalEffect = true;
		EnableRateUIView.showRateUIView = false;
		Start(1);
		Player.Frame();
		Assert.True(Find<Toggle>("FinalEffectToggle").isOn);
		Assert.False(Find<Toggle>("RateViewToggle").isOn);
		Find<Toggle>("RateViewToggle").isOn = true;
		Assert.True(EnableRateUIView.showRateUIView);

		PlayerPrefs.SetInt("someKey", 1);
		Player.ClickGUI("DELETE ALL PREFS");
		Player.Frame();
		Assert.False(PlayerPrefs.HasKey("someKey"));
	}

	[Fact]
	public void CameraFollowsRectAndBoardsWhileItsClipPlaysThenTurnsOff() {
		Start(1);
		Player.Frame();
		var super = Find<Caltavel_SuperCamera>("Main Camera");
		var camera = Camera.main;
		Assert.True(super.enable);
		// Boards cover 0.2 of the height and 0.16 of the width; a 12 x 8 rect is fitted by width.
		Assert.Equal(12 / (4f / 3) / 2 / 0.84f, camera.orthographicSize, 3);
		super.RectSize = new Vector2(6, 8);
		super.CamPos = new Vector3(1, 2, -10);
		Player.Frame();
		// The 6 x 8 rect by width gives about 2.68, by height 8 / 2 / 0.8 = 5; the larger wins, so
		// it is fitted by height.
		Assert.Equal(8 / 2 / 0.8f, camera.orthographicSize, 3);
		Assert.Equal(new Vector3(1, 2, -10), camera.transform.position);
		Player.Run(1.2f);
		Assert.False(super.enable);
		super.RectSize = new Vector2(20, 20);
		Player.Frame();
		// Once the clip ends, enable is off and a new rect no longer changes the size, which stays
		// at 5.
		Assert.Equal(5f, camera.orthographicSize, 3);
	}

	[Fact]
	public void SceneHelpersDoTheirPart() {
		Start(1);
		Player.Frame();
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), GameObject.Find("CrossScale").transform.localScale);
		Assert.True(GameObject.Find("EventSystemGuard/EventSystem").activeSelf);
		var box = Find<BoxCollider>("ScreenCollider");
		// 5 is the orthographic size: the width is 5 * 4/3 * 2, about 13.33, and the height 10,
		// each with 50 added.
		Assert.Equal(new Vector3(5 * 4f / 3 * 2 + 50, 5 * 2 + 50, 1), box.size);

		// A reload keeps one persistent object, and the event system stays off when another one runs.
		SceneManager.LoadScene(1);
		Player.Frame();
		Player.Frame();
		Assert.Single(Object.FindObjectsOfType<DontDestroyOnLoad>());
		Assert.Single(Object.FindObjectsOfType<EventSystem>());

		// The fixed-step helper acts at its start, then once each physics step of 0.02 s: 50 in the 30 frames of a second.
		int steps = 0;
		bool done = false;
		// CrossScale only hosts the coroutine.
		Find<Rendania_CrossScale>("CrossScale").StartCoroutine(CoroutineHandler.DoSmthEveryFixedFrame(1f, () => steps++, () => done = true, new CoroutineHandler.WaitController()));
		Player.Run(1f);
		Assert.Equal(51, steps);
		Player.Run(0.1f);
		Assert.True(done);
	}

	[Fact]
	public void SyncedObjectMovesWithTheClipWhileItPlays() {
		Start(1);
		var pencil = GameObject.Find("Pencil").transform;
		var intro = Camera.main.GetComponent<Animation>();
		GameObject.Find("Mover").GetComponent<SyncObjMovementToAnim>().Run(new Vector3(10, 0, 0));
		intro.Play("CameraIntro");
		Player.Run(0.5f);
		// Compared to zero decimal places; halfway through, the pencil sits near 5.
		Assert.Equal(intro["CameraIntro"].normalizedTime * 10, pencil.localPosition.x, 0);
		Assert.InRange(pencil.localPosition.x, 4f, 6f);
		Player.Run(1f);
		Assert.Equal(new Vector3(10, 0, 0), pencil.localPosition);
		var left = pencil.localPosition;
		intro.Play("CameraIntro");
		Player.Run(0.5f);
		// Playing the clip again does not move the pencil: the mover acted once.
		Assert.Equal(left, pencil.localPosition);
	}
}
