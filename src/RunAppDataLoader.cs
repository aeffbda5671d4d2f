/*
 * Starts app data loading, then holds back the local links read and the server loader until a
 * RemoteSettings update arrives or one second passes. The wait is skipped when there is no
 * network.
 */
using System.Collections;
using UnityEngine;

public class RunAppDataLoader : MonoBehaviour {

	bool _initialized;
	bool _subscribedToRemoteSettingsUpdate;
	float _initializationTimeLimit;

	void OnRemoteSettingsUpdated () {
		// Updates that arrive before frame 2 are ignored and the subscription stays, so only a
		// later update or the time limit ends the wait.
		if (Time.frameCount >= 2) {
			RemoteSettings.Updated -= OnRemoteSettingsUpdated;
			_subscribedToRemoteSettingsUpdate = false;
			_initialized = true;
		}
	}

	void Awake () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			_initialized = true;
		} else {
			_initializationTimeLimit = Time.time + 1f;
			_subscribedToRemoteSettingsUpdate = true;
			RemoteSettings.Updated += OnRemoteSettingsUpdated;
		}
	}

	IEnumerator Start () {
		AppDataLoader.Run();

		if (AppSettings.instance.ui.isMultiLang) {
			UA_LangSwitchesCounter.Run (false);
		}

		// ждем пока RemoteSettings загрузится с сервера либо минуем это ожидание
		while (!_initialized && Time.time < _initializationTimeLimit) {
			yield return new WaitForEndOfFrame ();
		}

		AppLinksDLCControl.ReadLocalData ();

		AppDataLoader.RunServerLoader ();
	}

	void OnDestroy () {
		if (_subscribedToRemoteSettingsUpdate) {
			RemoteSettings.Updated -= OnRemoteSettingsUpdated;
		}
	}

}
