// The scenes as a Unity project would hold them: objects, components and field wiring only.
using System;
using System.Collections.Generic;
using System.IO;
using Beldero.Moonga;
using Beldero.Utils;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects from code; Program loads them by index through Player.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Index 0, Logo, is the scene Program loads when it is given no argument.
	/// </summary>
	public static void Register() {
		Player.RegisterScene(0, "Logo", Logo);
		Player.RegisterScene(1, "Game", Game);
		Player.RegisterScene(2, "CharacterTest", TestScene.Build);
	}

	/// <summary>
	/// Unlike DrawScreen's helper, this one passes the components to the constructor, so they are
	/// added while the object is still a root and parented afterwards.
	/// </summary>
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

	/// <summary>
	/// Every object here is a root. The services from RemoteData are built here as well as in the
	/// game scene.
	/// </summary>
	static void Logo() {
		var logo = Obj("Logo", null, typeof(BoxCollider), typeof(LogoTap), typeof(SceneFader), typeof(Animation));
		logo.GetComponent<Animation>().AddClip(new AnimationClip { name = "LogoIntro", length = 2 }, "LogoIntro");
		Obj("LogoScenario", null, typeof(ScenarioPlayer)).GetComponent<ScenarioPlayer>().source_code.lines = new[] {
			"!---- the logo plays, then the game loads",
			"anim Logo LogoIntro",
			"wait 0.5",
		};
		RemoteData.Services();
	}

	/// <summary>
	/// The order matters. The camera must exist before the screens, because GameRound.Build reads
	/// Camera.main. RateView must come before Screens, which finds RateViewContainer. InApp.Build
	/// needs the switcher and the start screen's cells, so it comes after Screens.
	/// </summary>
	static void Game() {
		// The camera fits RectSize into the space the four GUI boards leave while its intro clip plays.
		var camera = Obj("Main Camera", null, typeof(Camera), typeof(Animation));
		// This tag is what lets Camera.main, used by GameRound.Build, find this camera.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		var intro = camera.GetComponent<Animation>();
		intro.clip = new AnimationClip { name = "CameraIntro", length = 1 };
		var guiCamera = Obj("GUI Camera", null, typeof(Camera));
		guiCamera.transform.position = new Vector3(100, 0, -10);
		var boards = Obj("Boards", guiCamera.transform);
		var super = camera.AddComponent<Caltavel_SuperCamera>();
		// Each board sits just outside the 12×8 rectangle. The up and down boards are at y ±4.5,
		// 13.3 wide; the left and right boards are at x ±6.1, 10 tall.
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
		// This string matches the name of the BackgroundMusic object built above.
		music.audioPrefabName = "BackgroundMusic";
		music.slider = Obj("MusicSlider", settings.transform, typeof(Slider)).GetComponent<Slider>();
		music.textsForVolume = new[] { Obj("MusicValue", settings.transform, typeof(TextMesh)).GetComponent<TextMesh>() };
		// The listeners are added in code, so moving a slider calls UpdateVolume, and the toggles
		// below call EnableEffect.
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
		// The EventSystem starts inactive under its guard.
		guard.eventSystemObj.SetActive(false);
		var scale = Obj("CrossScale", null).AddComponent<Rendania_CrossScale>();
		scale.localScaleX = 1.5f;
		scale.localScaleY = 1.5f;
		scale.localScaleZ = 1;
		Obj("ScreenCollider", null, typeof(BoxCollider), typeof(CreateScreenSizeCollider));
		// Builds the rate dialog and its container and hands the dialog to the screens.
		Screens(rateView: RateView());
		InApp.Build();
		// The intro passed in is the camera's Animation, whose CameraIntro clip was set at the
		// start.
		var sync = Obj("Mover", null).AddComponent<SyncObjMovementToAnim>();
		sync.objToMoveTr = Obj("Pencil", null).transform;
		sync.syncAnimComp = intro;
		sync.syncAnimSuffix = "Intro";
	}

	// The rate prompt: Yes behind the parental gate, No, the closer that also follows the gate and
	// the return from the store, the mode's object and the stars.
	static GameObject RateView() {
		var view = Obj("RateDialog", null);
		var yes = Obj("YesButton", view.transform, typeof(BoxCollider)).AddComponent<RateUIViewYesBtn>();
		// Yes goes through the parental gate and drives its own particle system.
		yes.widgetSettings.parentalGate = true;
		yes.controlParticles = true;
		yes.particlesComp = Obj("YesParticles", yes.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		var no = Obj("NoButton", view.transform, typeof(BoxCollider)).AddComponent<RateUIViewNoBtn>();
		no.UIView = view;
		no.UIViewMode = MageAppUIViewMode.ReviewView;
		no.isHookEsc = true;
		var closer = Obj("Closer", view.transform).AddComponent<CloseUIView>();
		closer.UIView = view;
		closer.UIViewMode = MageAppUIViewMode.ReviewView;
		closer.gameObject.AddComponent<RateUIViewCloser>();
		closer.gameObject.AddComponent<InvokeCloseUIView>().autoInvokeAfterPG = true;
		var switcher = Obj("ModeObjects", view.transform).AddComponent<RateUIViewObjectSwitcher>();
		// Each mode maps to its own Text object, ShortText or LongText.
		switcher.pairs.dictionary = new Dictionary<RateUIViewDLCControl.ViewMode, GameObject> {
			{ RateUIViewDLCControl.ViewMode.SafeShort, Obj("ShortText", switcher.transform, typeof(Text)) },
			{ RateUIViewDLCControl.ViewMode.SafeLong, Obj("LongText", switcher.transform, typeof(Text)) },
		};
		var stars = Obj("Stars", view.transform).AddComponent<RateUIViewParticleStars>();
		stars.startEffectObj = Obj("Lightning", stars.transform, typeof(Animation));
		stars.startEffectObj.GetComponent<Animation>().clip = new AnimationClip { name = "Lightning", length = 0.5f };
		stars.animClipName = "RateLightning";
		stars.otherEffectsObj = Obj("Effects", stars.transform);
		Obj("Sparks", stars.otherEffectsObj.transform, typeof(ParticleSystem));
		Obj("Bits", stars.otherEffectsObj.transform, typeof(ParticleSystem));
		// The dialog is turned off only after all its parts are built. The container opens it in
		// ReviewView mode; Screens finds the container by name, so it stays active.
		view.SetActive(false);
		var container = Obj("RateViewContainer", null).AddComponent<OpenUIView>();
		container.modeUIView = MageAppUIViewMode.ReviewView;
		container.UIView = view;
		return view;
	}

	// A language's letter grid, inactive: a cell a letter of its alphabet, as the alphabet data has it.
	// A cell shows the paintings of its letter and of its character, saved where the round saves them.
	static GameObject Grid(string name, MageAppUILang lang, Transform parent) {
		// The grid starts inactive, and the start screen's controller receives it in langGrids.
		var grid = Obj(name, parent, typeof(SaveSubpathLangSwitcher));
		grid.SetActive(false);
		// The alphabet file is read again for each grid. For en the key is "_enAlphabetContainer",
		// and each letter's "pers" must match an AlphabetsData.Pers name exactly, including case.
		var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "LangData", "AlphabetsData.asset")));
		var letters = (JArray)data["_" + lang + "AlphabetContainer"]["letters"];
		// Letter i becomes cell Letter(i+1) with a letterIndex of i+1. For example, i=9 gives
		// column 1 and row 1 of the 8-column grid, at (-3.5, 1.8, 0).
		for (int i = 0; i < letters.Count; i++) {
			var cell = Obj("Letter" + (i + 1), grid.transform, typeof(BoxCollider));
			cell.transform.localPosition = RemoteData.GridPosition(i);
			cell.AddComponent<TouchOnLetter>().letterIndex = i + 1;
			// The cell's copy of its character, which plays before the game loads.
			var persInGrid = Obj("PersInGrid", cell.transform, typeof(PersParamsInGrid), typeof(ScenarioPlayer));
			persInGrid.GetComponent<ScenarioPlayer>().source_code.lines = new[] { "wait 0.5" };
			persInGrid.SetActive(false);
			Obj("Contour", cell.transform, typeof(ContourDrawable)).GetComponent<ContourDrawable>().deriv_info.SrcPath = "Paintings/Letter" + (i + 1);
			var pers = AlphabetsData.instance.Perses[(AlphabetsData.Pers)Enum.Parse(typeof(AlphabetsData.Pers), (string)letters[i]["pers"])];
			Obj("PersContour", cell.transform, typeof(ContourDrawable)).GetComponent<ContourDrawable>().deriv_info.SrcPath = "Paintings/" + pers.prefabName;
		}
		return grid;
	}

	// The two screens the switcher shows one at a time.
	static void Screens(GameObject rateView) {
		var switcher = Obj("Screens", null).AddComponent<GameScreensSwitcher>();
		var start = Obj("StartScreen", switcher.transform);
		var controller = start.AddComponent<StartScreenController>();
		Obj("LangEn", start.transform, typeof(BoxCollider)).AddComponent<SendLangChangedEvent>().lang = MageAppUILang.en;
		Obj("LangRu", start.transform, typeof(BoxCollider)).AddComponent<SendLangChangedEvent>().lang = MageAppUILang.ru;
		var title = Obj("Title", start.transform, typeof(Text)).AddComponent<UITextLangSwitcher>();
		title.texts.allTexts = new Dictionary<MageAppUILang, string> {
			{ MageAppUILang.none, "Draw the letters" },
			{ MageAppUILang.ru, @"Рисуем\r\nбуквы" },
		};
		// One grid a language, each cell in its grid position; the controller turns on the current one.
		controller.langGrids = new Dictionary<MageAppUILang, GameObject> {
			{ MageAppUILang.en, Grid("GridEn", MageAppUILang.en, start.transform) },
			{ MageAppUILang.ru, Grid("GridRu", MageAppUILang.ru, start.transform) },
		};
		// Adds the promo slots under the start screen, at the same grid positions as the cells but
		// 0.5 closer to the camera.
		RemoteData.Build(controller, start.transform);
		controller.finalEffectObj = Obj("FinalEffect", start.transform, typeof(ParticleSystem));
		controller.finalEffectObj.SetActive(false);
		var rate = Obj("RateButton", start.transform, typeof(BoxCollider)).AddComponent<OpenStartScreenUIView>();
		rate.modeUIView = MageAppUIViewMode.ReviewView;
		rate.UIView = rateView;
		var uiLock = Obj("UILock", start.transform).AddComponent<LA_UIEventProxy>();
		uiLock.viewTypes = new[] { MageAppUIViewMode.ReviewView, MageAppUIViewMode.CrossPromotionView };
		uiLock.lockerObj = Obj("UILocker", uiLock.transform, typeof(BoxCollider));
		// The start screen is turned off before the switcher is given it.
		start.SetActive(false);
		switcher.startScreenObj = start;
		// The draw screen is built first, because GameRound.Build looks up the draw screen's
		// GUICamera/GUIBounds.
		switcher.drawScreenObj = DrawScreen.Build(switcher.transform);
		GameRound.Build(switcher.drawScreenObj, GameObject.Find("RateViewContainer").GetComponent<OpenUIView>());
	}
}
