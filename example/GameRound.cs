// The game round's part of the scenes as a Unity scene would hold it: the character pool with its
// scenarios, the letter places, the round's scenarios and its sprite buttons.
using System;
using UnityEngine;

/// <summary>
/// Builds the round's objects on the draw screen. PersPool is shared: Build puts it under the draw
/// screen, and TestScene.Build puts it under its own game screen.
/// </summary>
public static class GameRound {
	/// <summary>
	/// Parents the object first when a parent is given, then adds the components in order; with a
	/// null parent the object stays a root.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] components) {
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var type in components) go.AddComponent(type);
		return go;
	}

	/// <summary>
	/// The object is made inactive before ScenarioPlayer is added, so in Unity the player's Awake
	/// and OnEnable wait until something activates it, and by then its lines are set.
	/// </summary>
	static GameObject Scenario(string name, Transform parent, params string[] lines) {
		var go = Obj(name, parent);
		go.SetActive(false);
		go.AddComponent<ScenarioPlayer>().source_code.lines = lines;
		return go;
	}

	/// <summary>
	/// For example, NextButton sends "StopGame" with "next"; a button built without an argument
	/// carries null.
	/// </summary>
	static GameObject Button(string name, Transform parent, string message, string argument = null) {
		var widget = Obj(name, parent, typeof(BoxCollider)).AddComponent<SpriteGUIWidget>();
		widget.message = message;
		widget.argument = argument;
		return widget.gameObject;
	}

	/// <summary>
	/// The number is padded to two digits, so Voice("Turkey", 2) gives "voice Turkey_02"; a number
	/// of 100 or more gives all its digits.
	/// </summary>
	static string Voice(string prefix, int number) { return "voice " + prefix + "_" + number.ToString("00"); }

	/// <summary>
	/// One inactive character a value of AlphabetsData.Pers: the drawable the child paints (saved per
	/// character and language), its animations and camera clips, and its DRAW (with the PAINT step),
	/// PLAY and PRELETTER scenarios.
	/// </summary>
	public static Transform PersPool(Transform parent) {
		// The pool is inactive, so no character shows or wakes while it sits there.
		var pool = Obj("PersPool", parent);
		pool.SetActive(false);
		foreach (AlphabetsData.Pers value in Enum.GetValues(typeof(AlphabetsData.Pers))) {
			var data = AlphabetsData.instance.Perses[value];
			string v = data.voiceoverPrefix;
			// Turkey's voice files are numbered one later.
			int shift = v == "Turkey" ? 1 : 0;
			int intro = data.drawLetterPhraseIndex;
			// The object is named after the prefab name, and its drawable's SrcPath uses the same
			// name. Scenes.Grid points each cell's PersContour at that same path, so the cell
			// shows what was painted here.
			var pers = Obj(data.prefabName, pool.transform, typeof(Animation), typeof(PersCameraAnimClips), typeof(ContourDrawable), typeof(SaveSubpathLangSwitcher));
			pers.GetComponent<ContourDrawable>().deriv_info.SrcPath = "Paintings/" + data.prefabName;
			// The clip names are the ones the scenarios below ask for: Jump in DRAW and PRELETTER,
			// Dance in PLAY.
			pers.GetComponent<Animation>().AddClip(new AnimationClip { name = "Jump", length = 0.5f }, "Jump");
			pers.GetComponent<Animation>().AddClip(new AnimationClip { name = "Dance", length = 2 }, "Dance");
			pers.GetComponent<PersCameraAnimClips>().cameraAnimClips = new[] {
				new AnimationClip { name = "CamDraw", length = 1 }, new AnimationClip { name = "CamPlay", length = 1 } };
			// With shift 1 the first three voice lines become _02, _03 and _04, but the intro
			// phrase is not shifted. For example, a drawLetterPhraseIndex of 7 plays "_05". The
			// camera clip CamDraw is one of those added to the character just above.
			var draw = Scenario("DRAW", pers.transform,
				Voice(v, 1 + shift),
				"nested PAINT",
				Voice(v, 2 + shift),
				"wait 0.5",
				Voice(v, 3 + shift),
				"anim MainCamera CamDraw",
				ScenarioUtilsProxy.EndDrawVariableName + " := 1",
				"wait 0.1",
				Voice(v, intro - 2),
				"wait 0.3",
				"anim ChosenPers Jump async",
				"customanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=1",
				"wait 1");
			// PAINT is a child of DRAW, which is where the "nested PAINT" line of DRAW names it.
			Scenario("PAINT", draw.transform, "!---- the child paints the character", "wait 1");
			// PLAY moves the camera from (0,-2,-10) to (0,0,-10), plays Dance, and moves the
			// camera back. It then activates NextLetterScen, the scenario object that Build
			// creates on the draw screen.
			Scenario("PLAY", pers.transform,
				"customanim MainCamera Caltavel_SuperCamera.CamPos 0,-2,-10 0,0,-10 time=0.5 async",
				"anim ChosenPers Dance",
				"customanim MainCamera Caltavel_SuperCamera.CamPos 0,0,-10 0,-2,-10 time=0.5 async",
				"setactive NextLetterScen 1");
			Scenario("PRELETTER", pers.transform, "anim ChosenPers Jump");
		}
		// Build stores this pool in GameController.persPoolTr, and TestScene stores it in its
		// game's persPool.
		return pool.transform;
	}

	/// <summary>The round on the draw screen: GameController and everything it is wired to.</summary>
	public static void Build(GameObject drawScreen, OpenUIView rateView) {
		var screen = drawScreen.transform;
		// Every field is set while the draw screen is still inactive, so GameController wakes with
		// its wiring already in place.
		var game = Obj("Game", screen).AddComponent<GameController>();
		game.letterPoolTr = Obj("LetterPool", screen).transform;
		game.letterPoolTr.gameObject.SetActive(false);
		game.persPoolTr = PersPool(screen);
		game.persContainerTr = Obj("PersContainer", screen).transform;
		// Camera.main finds the active camera tagged MainCamera. Scenes.Game creates that camera
		// before it builds the screens.
		game.persCameraAnimation = Camera.main.GetComponent<Animation>();
		game.rateUIViewContainer = rateView;
		// The path follows DrawScreen.Build's names, GUICamera and then GUIBounds. Transform.Find
		// also finds inactive children, so it works under the draw screen even though that screen
		// is inactive.
		game.guiBoundsPObj = screen.Find("GUICamera/GUIBounds").gameObject;
		var place = Obj("LetterPlace", screen, typeof(LetterAnchor));
		game.letterAnchorComp = place.GetComponent<LetterAnchor>();
		game.letterPlainPTr = Obj("PlainPlace", place.transform).transform;
		game.letterContourPTr = Obj("ContourPlace", place.transform).transform;
		// The effects stay off until LetterScen's "setactive LetterEffects 1".
		Obj("LetterEffects", place.transform, typeof(LetterParticleEffects)).SetActive(false);

		// The in-app corner: a lock for the current language's alphabet.
		game.mainInAppCompObj = Obj("InAppCorner", screen);
		Obj("BuyButton", game.mainInAppCompObj.transform, typeof(BoxCollider), typeof(IAPUILockButton));
		game.mainInAppCompObj.SetActive(false);

		// HideGUIScen turns this parent off by its name, GameButtons.
		var buttons = Obj("GameButtons", screen);
		Button("NextButton", buttons.transform, "StopGame", "next");
		Button("HomeButton", buttons.transform, "StopGame", "end");
		// These buttons start hidden. ChooseModeScen shows both, and PreLetterScen hides them
		// again.
		var drawPers = Button("DrawPersButton", screen, "DrawPers");
		var drawLetter = Button("DrawLetterButton", screen, "DrawLetter");
		drawPers.SetActive(false);
		drawLetter.SetActive(false);
		var hintHand = Obj("PersHintHand", screen);
		hintHand.SetActive(false);

		// The intro plays Intro_01 with sync=1, waits one second, and then broadcasts
		// FinishedGameIntro.
		game.gameIntroScenObj = Scenario("IntroScen", screen, "voice Intro_01 sync=1", "wait 1", "broadcast FinishedGameIntro");
		// Plain shows with the letter effects. Plain is then swapped for Contour, and
		// StartDrawingLetter is broadcast. After one more second, Contour is hidden and
		// LetterStopped is broadcast.
		game.letterScenarioObj = Scenario("LetterScen", screen,
			"setactive Plain 1",
			"setactive LetterEffects 1",
			"!----INSERTION_01",
			"setactive Plain 0",
			"setactive Contour 1",
			"broadcast StartDrawingLetter",
			"!----INSERTION_02",
			"wait 1",
			"setactive Contour 0",
			"broadcast LetterStopped");
		game.chooseModeScenObj = Scenario("ChooseModeScen", screen, "setactive DrawPersButton 1", "setactive DrawLetterButton 1");
		game.preLetterScenObj = Scenario("PreLetterScen", screen, "setactive DrawPersButton 0", "setactive DrawLetterButton 0", "!----INSERTION", "wait 0.5");
		// The loop runs from the "@loop" label to "goto @loop", with three seconds of waiting on
		// each pass. Its second line names this scenario's own object.
		game.persAnimHintScenObj = Scenario("PersAnimHint", screen,
			"@loop",
			"setactive PersHintHand 1",
			"setactive PersAnimHint 1",
			"!----INSERTION_01",
			"!----INSERTION_02",
			"!----HINT_VOICE",
			"wait 3",
			"goto @loop");
		game.nextLetterScenObj = Scenario("NextLetterScen", screen, "!----INSERTION_01", "!----INSERTION_02");
		game.hideGUIScenObj = Scenario("HideGUIScen", screen, "setactive GameButtons 0");
	}
}
