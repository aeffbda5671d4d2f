using UnityEngine;

/// <summary>
/// The camera clips a character's scenarios play on the main camera.
/// </summary>
public class PersCameraAnimClips : MonoBehaviour {
	public AnimationClip[] cameraAnimClips = new AnimationClip[0];
}
