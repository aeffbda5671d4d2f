// The draw screen as a Unity scene would hold it: objects, components and field wiring only.
using System;
using UnityEngine;

public static class DrawScreen {

	/// <summary>
	/// Builds the draw screen under parent (or as a root object) and returns its root, "DrawScreen",
	/// inactive: GameScreensSwitcher activates it.
	/// </summary>
	public static GameObject Build(Transform parent) {
		var root = new GameObject("DrawScreen");
		root.SetActive(false);
		if (parent != null) root.transform.SetParent(parent, false);

		// The letter's place under its camera, on the paper. The round's letter (a contour prefab) is the
		// drawable, with its tint; its painting is saved per language.
		var letterCamera = Obj("LetterCamera", root.transform, typeof(Camera)).GetComponent<Camera>();
		letterCamera.transform.localPosition = new Vector3(0, 0, -10);
		letterCamera.orthographicSize = 4;
		var paper = Board("paper", root.transform, new Vector3(0, 0, 5), new Vector3(10.7f, 8, 1));
		paper.GetComponent<Renderer>().sharedMaterial = TexturedMaterial("Paper", "paper_white");
		var letters = Obj("Letters", root.transform);
		var letter = Board("Letter", letters.transform, new Vector3(-1, 0.5f, 0), new Vector3(4, 6, 1));

		// The drawing hint: the hand shows the stroke a few times, then the blue trace takes over.
		var hint = Obj("Hint", letter.transform).AddComponent<SwitchDrawableHintAnimator>();
		hint.handObj = Board("HintHand", hint.transform, new Vector3(0, 0, -0.2f), new Vector3(0.3f, 0.2f, 1));
		hint.handObj.AddComponent<DrawableHintAnimator>();
		hint.blueObj = Board("HintBlue", hint.transform, new Vector3(0, 0, -0.2f), Vector3.one);
		hint.blueObj.AddComponent<DrawableHintAnimator>();
		hint.numberOfHandCycles = 3;

		// The painting engine's settings, with the saved paint volume and the marker scale control.
		var paintSettings = Obj("PaintSettings", root.transform, typeof(ContourAnalyzisSettings), typeof(SetPaintVolume));
		Obj("MarkerScale", root.transform).AddComponent<ChangeCASMarkerScale>().casComp =
			paintSettings.GetComponent<ContourAnalyzisSettings>();

		// The GUI: pencils on the right, background buttons on the left, each on a board fitted to it.
		var guiCamera = Obj("GUICamera", root.transform, typeof(Camera)).GetComponent<Camera>();
		guiCamera.transform.localPosition = new Vector3(40, 0, -10);
		var pencils = Obj("PencilsMenu", guiCamera.transform);
		pencils.transform.localPosition = new Vector3(5, 0, 10);
		for (int i = 0; i < 3; i++)
			Board("Pencil" + (i + 1), pencils.transform, new Vector3(0, 2.5f * (i - 1), 0), new Vector3(0.5f, 2, 1));
		// The mark of the chosen pencil sticks out of the menu and is left out of its board.
		var pencilMark = Board("PencilMark", pencils.transform, new Vector3(-0.5f, 2.5f, -0.1f), new Vector3(1.5f, 0.5f, 1));
		var pencilsBoard = Board("PencilsBoard", guiCamera.transform, new Vector3(5, 0, 11), new Vector3(2, 2, 1));

		var bckgMenu = Obj("BckgMenu", guiCamera.transform);
		bckgMenu.transform.localPosition = new Vector3(-5, 0, 10);
		bckgMenu.transform.localScale = new Vector3(2, 2, 1);
		for (int i = 0; i < 2; i++) {
			var button = Board("BckgButton" + (i + 1), bckgMenu.transform, new Vector3(0, i == 0 ? 0.75f : -0.75f, 0), new Vector3(0.75f, 0.75f, 1));
			button.GetComponent<Renderer>().sharedMaterial = TexturedMaterial("BckgButton" + (i + 1), "paper_" + (i == 0 ? "blue" : "green"));
			button.AddComponent<BoxCollider>();
			button.AddComponent<SwitchBckgTexture>();
		}
		var bckgBoard = Board("BckgBoard", guiCamera.transform, new Vector3(-5, 0, 11), Vector3.one);
		var iPhoneXStrip = Board("IPhoneXStrip", guiCamera.transform, new Vector3(0, -4.5f, 11), Vector3.one);

		var guiBounds = Obj("GUIBounds", guiCamera.transform).AddComponent<CalculateGUIBounds>();
		guiBounds.guiCamera = guiCamera;
		guiBounds.iPhoneXBoard = iPhoneXStrip;
		guiBounds.boards = new[] {
			new CalculateGUIBounds.BoardData {
				board = pencilsBoard, menuPObj = pencils, menuObjsToIgnore = new[] { pencilMark }, extraSize = new Vector2(0.5f, 0.5f)
			},
			new CalculateGUIBounds.BoardData {
				board = bckgBoard, menuPObj = bckgMenu, menuObjsToIgnore = new GameObject[0], extraSize = new Vector2(0.25f, 0.25f)
			}
		};

		// The free space between the letter and the pencils, where the character may stand.
		var freeSpace = Obj("FreeSpace", root.transform).AddComponent<GetFreeSpaceNextToLetter>();
		freeSpace.letterCamera = letterCamera;
		freeSpace.guiCamera = guiCamera;
		freeSpace.guiPensilsBoardRend = pencilsBoard.GetComponent<Renderer>();
		freeSpace.expandToTheLeft = 0.5f;
		freeSpace.expandToTheRight = -0.25f;
		freeSpace.expandToTheTop = 0.5f;
		freeSpace.expandToTheBottom = 0.5f;

		return root;
	}

	// The object is placed before its components are added, so none wakes up outside the screen.
	static GameObject Obj(string name, Transform parent, params Type[] components) {
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (var type in components) go.AddComponent(type);
		return go;
	}

	static GameObject Board(string name, Transform parent, Vector3 position, Vector3 scale) {
		var go = Obj(name, parent, typeof(MeshRenderer));
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		return go;
	}

	static Material TexturedMaterial(string name, string texture) {
		return new Material(Shader.Find("Unlit/Texture")) { name = name, mainTexture = new Texture2D(1024, 768) { name = texture } };
	}
}
