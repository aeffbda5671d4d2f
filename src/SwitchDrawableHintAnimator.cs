using UnityEngine;

public class SwitchDrawableHintAnimator : MonoBehaviour {

	DrawableHintAnimator hintComp;
	public GameObject handObj;
	public GameObject blueObj;
	public int numberOfHandCycles;

	int _repeats;
	MeshRenderer _meshRnd;
	bool _waitForDisable;
	bool _stop;

	void Start () {
		_repeats = 0; 
		handObj.SetActive (true);
		blueObj.SetActive (false);
		_meshRnd = handObj.GetComponent<MeshRenderer> ();
		_stop = false;
	}

	/// <summary>
	/// A cycle is counted when the hand mesh turns visible; counting then waits until it hides
	/// again, so each showing counts once.
	/// </summary>
	void Update () {
		if (_stop)    return;
		// Before reset animator should be turned off (if hand object is turned on e.g. after generator setup)
		if (_waitForDisable && handObj.activeSelf && !_meshRnd.enabled) {
			//Activate another animator after reaching fade out cycle in hand animator
			if (_repeats >= numberOfHandCycles) {
				// After numberOfHandCycles showings, on a hidden frame, the hand gives way to the
				// blue object, whose mesh starts hidden, and this component stops.
				handObj.SetActive (false);
				blueObj.SetActive (true);
				_meshRnd = blueObj.GetComponent<MeshRenderer> ();

				if (_meshRnd != null) {
					_meshRnd.enabled = false;
				}
				
				_stop = true;
			}
			_waitForDisable = false;
		}

		if (_waitForDisable)
			return;

		//Count animator reseted by hand
		if (handObj.activeSelf && _meshRnd.enabled) {
			_repeats++;
			_waitForDisable = true;
		}
	}
}
