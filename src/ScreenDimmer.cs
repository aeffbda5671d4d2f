using UnityEngine;

/// <summary>
/// Whether the device may dim the screen while the child is not touching it.
/// </summary>
public static class ScreenDimmer {
	public static void DisableDimming() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static void EnableDimmingAfter(float seconds) {
		Screen.sleepTimeout = Mathf.RoundToInt(seconds);
	}
}
