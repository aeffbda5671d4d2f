/*
 * Logo screen that loads levelToLoad through the scene's SceneFader on a tap or when the scenario
 * ends. Taps are ignored for the first second, and the process lock lets at most one load start.
 */
using Beldero.Utils;
using UnityEngine;

public class LogoTap : MonoBehaviour {

	private const string _ANALYTICS_CUSTOM_EVENT = "Logo";
	private const string _ANALYTICS_PARAMETER    = "action";

	public int levelToLoad = 1;
	/// <summary>
	/// Starts locked, and the one-second coroutine in Start clears it.
	/// </summary>
	bool __lockTap = true;
	bool __lockProcess;

	void DoTap() {
		if (__lockTap)
			return;
		
		if (__lockProcess)
			return;
		// The lock is set before the fader lookup, so if no SceneFader is found no later tap or
		// scenario end tries again.
		__lockProcess = true;

		var pSceneFader = SceneObjects.FirstComponent<SceneFader>(true);
		if (pSceneFader != null) {
			UnityAnalyticsWrapper.SendEvent(_ANALYTICS_CUSTOM_EVENT, _ANALYTICS_PARAMETER, "loaded");
			pSceneFader.LoadScene(levelToLoad);
		}
	}

	void OnEndScenario() {
		DoTap();
	}

	void Awake() {
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if (boxCollider) boxCollider.enabled = true;
	}

	void Start() {
		var inputObj = MonoBehaviourSingleton<InputMT>.Instance;
		//Level load by available messenger
		Messenger.AddListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
		StartCoroutine(MgCoroutineHelper.WaitThenCallback(1.0f, ()=> {
			__lockTap = false;
		}));

		StartCoroutine(CoroutineHandler.WaitForANumberOfFrames(2, ()=> {
			var appState = GlobalSingletonBehaviour<AppState>.instance;
		}));
	}

	void OnMouseDownMT() {
		if (!__lockTap && !__lockProcess) {
			// "skip" is sent only for a tap that will go on to load, and scenario end sends just
			// "loaded".
			UnityAnalyticsWrapper.SendEvent(_ANALYTICS_CUSTOM_EVENT, _ANALYTICS_PARAMETER, "skip");
		}
		DoTap();
	}

	void OnDestroy() {
		// The listener is removed only while the event is still registered.
		if (Messenger.eventTable.ContainsKey(ScenarioStages.Stage_End.EventName))
			Messenger.RemoveListener(ScenarioStages.Stage_End.EventName, OnEndScenario);
	}
}
