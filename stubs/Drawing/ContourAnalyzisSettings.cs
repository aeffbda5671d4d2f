// Stand-in for the painting engine's ContourAnalyzisSettings: the paint marker's scale and the paint sound's volume, read by the engine as the child paints.
using UnityEngine;

public class ContourAnalyzisSettings : MonoBehaviour {
	/// <summary>
	/// Size of the paint marker relative to its default size.
	/// </summary>
	public float MarkerScale = 1f;

	/// <summary>
	/// Volume of the painting sound, 0 to 1.
	/// </summary>
	public float PaintSoundDecay = 1f;
}
