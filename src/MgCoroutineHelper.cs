using System.Collections;
using UnityEngine;

public static class MgCoroutineHelper {

	/// <summary>
	/// Coroutine that waits the given game time, then calls callback. Run it with StartCoroutine.
	/// </summary>
	public static IEnumerator WaitThenCallback(float seconds, System.Action callback) {
		yield return new WaitForSeconds(seconds);
		if (callback != null) {
			callback();
		}
	}
}
