using UnityEngine;

public static class MgAudioHelper {
	/// <summary>
	/// Plays the UI click (AppSettings.ui.uriClick) or the given clip.
	/// </summary>
	public static void Click(float volume = 1f, AudioClip clip = null) {
		if (clip == null) {
			clip = Resources.Load<AudioClip>(AppSettings.instance.ui.uriClick);
		}
		Vector3 position = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
		AudioSource.PlayClipAtPoint(clip, position, volume);
	}
}
