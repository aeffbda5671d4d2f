/*
 * Draws a vertical slider from 0.1 to 5 on every GUI pass, shows its value as a button label and
 * pushes it into casComp.MarkerScale. The value is read from PlayerPrefs in Start, with a default
 * of 0.8, and saved back in OnDestroy.
 */
using UnityEngine;

public class ChangeCASMarkerScale : MonoBehaviour {

	public ContourAnalyzisSettings casComp;

	float _markerScaleValue;

	 void Start() {
		_markerScaleValue = PlayerPrefs.GetFloat("MarkerScale", 0.8f);
	} 

	 void OnGUI() {                                                                    
		GUI.skin.verticalSliderThumb.fixedHeight = 50;
		GUI.skin.verticalSliderThumb.fixedWidth = 50;
		     
		_markerScaleValue = GUI.VerticalSlider(new Rect(Screen.width*0.01f ,  Screen.height*0.2f , Screen.width*0.1f, Screen.height*0.8f), _markerScaleValue, 0.1f, 5.0f); 
			
		GUI.skin.button.fontSize = 75;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		GUI.Button (new Rect (Screen.width*0.07f, Screen.height*0.8f, Screen.width*0.2f, Screen.height*0.2f), _markerScaleValue.ToString());
		casComp.MarkerScale = _markerScaleValue;
	}

	 void OnDestroy() {
		PlayerPrefs.SetFloat("MarkerScale", _markerScaleValue);
	} 
}
