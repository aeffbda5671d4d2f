/*
 * For any language but Russian, appends an underscore and the language string to SrcPath on every
 * ContourDrawable below, inactive ones included; a path p becomes p_ followed by the language
 * string.
 */
using UnityEngine;

public class SaveSubpathLangSwitcher : MonoBehaviour {

	void Awake() {
		var pDrawables = GetComponentsInChildren<ContourDrawable>(true);

		if (AppState.instance.currentLang != MageAppUILang.ru) { 
			foreach(var pDrawable in pDrawables) {
				var info = pDrawable.deriv_info;
				info.SrcPath += "_" + AppState.instance.currentLangStr;
			}
		}
	}

}
