/*
 * Tints this object's material with the average colour of the ContourDrawable on baseObj, while
 * keeping the material's own alpha. Update applies the colour again when it changes, but only
 * while this object's local x and y are both below 0.05.
 */
using Beldero.Utils;
using UnityEngine;

public class CopyDrawColor : MonoBehaviour {

	public GameObject baseObj;

	Renderer rndr;
	ContourDrawable drawable;

	Transform _thisTr;
	Color32 _savedColor;

	void UpdateColor() {
		if (baseObj == null) return;

		if(_thisTr == null) _thisTr = transform;
		if(rndr == null) rndr = GetComponent<Renderer>();
		if(drawable == null) drawable= baseObj.GetComponent<ContourDrawable>();

		if (drawable == null || rndr == null) return;

		var mat = rndr.material.MarkGC();
		_savedColor = drawable.AverageColor;

		if (mat.HasProperty("_Color")) {
			var color   = (Color)_savedColor;
			color.a     = mat.color.a;
			mat.color   = color;
		}
	}

	void OnEnable() {
		UpdateColor();
	}


	void Update() {
		if (drawable == null) return;
		var pos = _thisTr.localPosition;

		// Both checks are one-sided, so negative coordinates of any size also pass.
		if (pos.x < 0.05f) {
			if (_thisTr.localPosition.y < 0.05f) {
				if (!drawable.AverageColor.SameAs(ref _savedColor)) {
					UpdateColor();
				}
			}
		}
	}
}
