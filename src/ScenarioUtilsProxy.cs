using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game reads from and does for its scenarios: the end-of-drawing flag and fading sounds.
/// </summary>
public class ScenarioUtilsProxy : GlobalSingletonBehaviour<ScenarioUtilsProxy> {
	/// <summary>
	/// The scenario variable a drawing scenario sets to 1 when the character is drawn.
	/// </summary>
	public const string EndDrawVariableName = "[endDraw]";

	public static bool EndDrawVariableValue {
		get { return ScenarioPlayer.GetIntVar(EndDrawVariableName, 0, false) != 0; }
		set { ScenarioTools.SetIntVarValue(EndDrawVariableName, value ? 1 : 0); }
	}

	/// <summary>
	/// Brings every playing sound to volume over time seconds.
	/// </summary>
	public static void FadeAllSounds(float time, float volume) {
		instance.StartCoroutine(Fade(time, volume));
	}

	static IEnumerator Fade(float time, float volume) {
		List<AudioSource> sources = new List<AudioSource>();
		List<float> startVolumes = new List<float>();
		foreach (AudioSource source in FindObjectsOfType<AudioSource>()) {
			if (source.isPlaying) {
				sources.Add(source);
				startVolumes.Add(source.volume);
			}
		}
		for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime) {
			for (int i = 0; i < sources.Count; i++) {
				if (sources[i] != null) {
					sources[i].volume = Mathf.Lerp(startVolumes[i], volume, elapsed / time);
				}
			}
			yield return null;
		}
		foreach (AudioSource source in sources) {
			if (source != null) {
				source.volume = volume;
			}
		}
	}
}
