/*
 * Awake rescales the main camera so its half-width is 1024 units, sets the language variable and
 * fades the screen out.
 */
using UnityEngine;

public class Evrania_test_StartScreen : MonoBehaviour {

	void Awake() {
		Camera.main.orthographicSize *= 1024.0f / (Camera.main.orthographicSize * Camera.main.aspect);
		ScenarioTools.SetStringVarValue ("[mgLanguage]", AppStateProxy.CurrentLangStr);

		GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeOut();
	}

}
