using UnityEngine;

/// <summary>
/// While enabled, the Escape (Android back) key is broadcast as escapeTriggeredMsg: in LateUpdate, after
/// an open view's own Escape hook has taken the key (Input.ResetInputAxes).
/// </summary>
public class EscapeBtnProcessor : GlobalSingletonBehaviour<EscapeBtnProcessor> {
	public const string escapeTriggeredMsg = "EscapeBtnProcessor.escapeTriggered";

	static bool _enabled;

	public static void Enable(bool value) {
		_enabled = value;
		if (value) {
			Run(false);
		}
	}

	void LateUpdate() {
		if (_enabled && Input.GetKeyUp(KeyCode.Escape)) {
			Messenger.Broadcast(escapeTriggeredMsg);
		}
	}
}
