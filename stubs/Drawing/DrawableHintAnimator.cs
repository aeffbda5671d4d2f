// Stand-in for the painting engine's DrawableHintAnimator: plays a drawing hint (the hand, the blue trace) by showing and hiding its object's mesh in cycles while active.
using UnityEngine;

public class DrawableHintAnimator : MonoBehaviour {
	/// <summary>
	/// One cycle: the hint shows for ShownSeconds, then hides for HiddenSeconds.
	/// </summary>
	const float ShownSeconds = 1.5f, HiddenSeconds = 0.5f;

	MeshRenderer _mesh;
	float _cycleStart;

	void OnEnable() {
		_cycleStart = Time.time;
	}

	void Update() {
		if (_mesh == null) _mesh = GetComponent<MeshRenderer>();
		if (_mesh != null) _mesh.enabled = (Time.time - _cycleStart) % (ShownSeconds + HiddenSeconds) < ShownSeconds;
	}
}
