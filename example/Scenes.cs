// The scenes as a Unity project would hold them: objects, components and field wiring only.
using System;
using Beldero.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes {
	public static void Register() {
		Player.RegisterScene(0, "Logo", Logo);
		Player.RegisterScene(1, "Game", Game);
	}

	static GameObject Obj(string name, Transform parent, params Type[] components) {
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject Board(string name, Transform parent, float x, float y, float width, float height) {
		var go = Obj(name, parent, typeof(MeshRenderer));
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(width, height, 1);
		return go;
	}

	static void Logo() {
		Obj("Logo", null, typeof(BoxCollider), typeof(LogoTap), typeof(SceneFader));
	}

	static void Game() {
		// The camera fits RectSize into the space the four GUI boards leave while its intro clip plays.
		var camera = Obj("Main Camera", null, typeof(Camera), typeof(Animation));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		var intro = camera.GetComponent<Animation>();
		intro.clip = new AnimationClip { name = "CameraIntro", length = 1 };
		var guiCamera = Obj("GUI Camera", null, typeof(Camera));
		guiCamera.transform.position = new Vector3(100, 0, -10);
		var boards = Obj("Boards", guiCamera.transform);
		var super = camera.AddComponent<Caltavel_SuperCamera>();
		super.RectSize = new Vector2(12, 8);
		super.CamPos = new Vector3(0, 0, -10);
		super.GUICamera = guiCamera.GetComponent<Camera>();
		super._UpBoard = Board("UpBoard", boards.transform, 0, 4.5f, 13.3f, 1);
		super._DownBoard = Board("DownBoard", boards.transform, 0, -4.5f, 13.3f, 1);
		super._LeftBoard = Board("LeftBoard", boards.transform, -6.1f, 0, 1, 10);
		super._RightBoard = Board("RightBoard", boards.transform, 6.1f, 0, 1, 10);
		camera.AddComponent<ControlSuperCamera>();

		// Settings and debug controls.
		var settings = Obj("Settings", null);
		Obj("BackgroundMusic", null, typeof(AudioSource)).GetComponent<AudioSource>().playOnAwake = false;
		var music = Obj("MusicVolume", settings.transform).AddComponent<ChooseMusicVolume>();
		music.audioPrefabName = "BackgroundMusic";
		music.slider = Obj("MusicSlider", settings.transform, typeof(Slider)).GetComponent<Slider>();
		music.textsForVolume = new[] { Obj("MusicValue", settings.transform, typeof(TextMesh)).GetComponent<TextMesh>() };
		music.slider.onValueChanged.AddListener(music.UpdateVolume);
		var paint = Obj("PaintVolume", settings.transform).AddComponent<ChoosePaintVolume>();
		paint.slider = Obj("PaintSlider", settings.transform, typeof(Slider)).GetComponent<Slider>();
		paint.textsForVolume = new[] { Obj("PaintValue", settings.transform, typeof(Text)).GetComponent<Text>() };
		paint.slider.onValueChanged.AddListener(paint.UpdateVolume);
		var finalEffect = Obj("FinalEffect", settings.transform).AddComponent<EnableFinalEffect>();
		finalEffect.toggleComp = Obj("FinalEffectToggle", settings.transform, typeof(Toggle)).GetComponent<Toggle>();
		finalEffect.toggleComp.onValueChanged.AddListener(finalEffect.EnableEffect);
		var rateView = Obj("RateView", settings.transform).AddComponent<EnableRateUIView>();
		rateView.toggleComp = Obj("RateViewToggle", settings.transform, typeof(Toggle)).GetComponent<Toggle>();
		rateView.toggleComp.onValueChanged.AddListener(rateView.EnableEffect);
		Obj("DebugButtons", settings.transform, typeof(DeleteAllPlayerPrefsBtn));

		// Scene helpers.
		Obj("Persistent", null, typeof(DontDestroyOnLoad));
		var guard = Obj("EventSystemGuard", null).AddComponent<AvoidEventSystemDuplicates>();
		guard.eventSystemObj = Obj("EventSystem", guard.transform, typeof(EventSystem));
		guard.eventSystemObj.SetActive(false);
		var scale = Obj("CrossScale", null).AddComponent<Rendania_CrossScale>();
		scale.localScaleX = 1.5f;
		scale.localScaleY = 1.5f;
		scale.localScaleZ = 1;
		Obj("ScreenCollider", null, typeof(BoxCollider), typeof(CreateScreenSizeCollider));
		var sync = Obj("Mover", null).AddComponent<SyncObjMovementToAnim>();
		sync.objToMoveTr = Obj("Pencil", null).transform;
		sync.syncAnimComp = intro;
		sync.syncAnimSuffix = "Intro";
	}
}
