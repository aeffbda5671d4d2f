/*
 * Moves between the start screen and the draw screen by reloading one scene. LoadStartScreen and
 * LoadGame set a static flag and fade in. The fader's "in" event reloads the scene index taken on
 * the first Start. After the reload, Start activates the screen object chosen by the flag, since
 * static fields survive scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Evrania_test_Switcher : MonoBehaviour {

	public static bool loadStartScreen = true; 

	public GameObject startScreenObj = null;
	public GameObject drawScreenObj = null;

	static bool _firstRun = true;
	static int _sceneIndex = 2;

	static void OnFadeEnded(string command) {
		if (command == "in") {
			SceneManager.LoadScene (_sceneIndex);
		}
	}

	static void FadeInAndReloadScene() {
		// Statics outlive the reload, so without this flag every switch would add one more
		// fadeEnded handler.
		if (_firstRun) {
			GUIScreenFader.fadeEnded += OnFadeEnded;
			_firstRun = false;
		}

		GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeIn();
	}

	public static void LoadStartScreen() {
		loadStartScreen = true; 
		FadeInAndReloadScene();
	}

	public static void LoadGame() {
		loadStartScreen = false; 
		FadeInAndReloadScene();
	}

	void Start() {
		if (_firstRun) {
			_sceneIndex = SceneManager.GetActiveScene().buildIndex;
			GlobalSingletonBehaviour<GUIScreenFaderController>.Run(false);
			GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeInImmediately();
		}

		if (loadStartScreen)
			startScreenObj.SetActive (true);
		else
			drawScreenObj.SetActive (true);
	}
}
