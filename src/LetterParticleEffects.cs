using UnityEngine;

/// <summary>
/// The particles around a shown letter: they play while the letter is shown, for
/// showLetterDuration seconds.
/// </summary>
public class LetterParticleEffects : MonoBehaviour {
	public float showLetterDuration = 3f;

	void OnEnable() {
		foreach (ParticleSystem effect in GetComponentsInChildren<ParticleSystem>()) {
			effect.Play();
		}
		Invoke("StopEffects", showLetterDuration);
	}

	public void StopEffects() {
		CancelInvoke("StopEffects");
		foreach (ParticleSystem effect in GetComponentsInChildren<ParticleSystem>(true)) {
			effect.Stop();
		}
	}
}
