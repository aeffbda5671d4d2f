using System;
using UnityEngine;

/// <summary>
/// The parental gate: a view with two buttons that lets a grown-up through or turns a child back.
/// While it is shown, widgets are locked.
/// </summary>
public class ParentalGateService {
	const string _VIEW_PREFAB_PATH = "UI/ParentalGateView";

	GameObject _view;
	Action<MonoBehaviour> _onSuccess;
	Action<MonoBehaviour> _onReject;

	public bool isShown {
		get { return _view != null; }
	}

	/// <summary>
	/// Shows the gate (broadcasts mg_pgShowUIView); a gate already shown is left as it is.
	/// </summary>
	public void CreateUIView(Action<MonoBehaviour> onSuccess, Action<MonoBehaviour> onReject = null) {
		if (isShown) {
			return;
		}
		GameObject prefab = Resources.Load<GameObject>(_VIEW_PREFAB_PATH);
		if (prefab == null) {
			Debug.LogError("ParentalGateService: no view at Resources/" + _VIEW_PREFAB_PATH);
			return;
		}
		AppState appState = GlobalSingletonBehaviour<AppState>.instance;
		_view = UnityEngine.Object.Instantiate(prefab, appState.uiContainer.transform);
		_onSuccess = onSuccess;
		_onReject = onReject;
		appState.lockWidgets = true;
		Messenger.Broadcast<bool>("mg_pgShowUIView", true);
	}

	/// <summary>
	/// Called by the gate's buttons: closes the gate, runs the caller's callback, then broadcasts
	/// mg_pgSuccess or mg_pgReject.
	/// </summary>
	public void Close(bool passed, MonoBehaviour button) {
		if (!isShown) {
			return;
		}
		UnityEngine.Object.Destroy(_view);
		_view = null;
		GlobalSingletonBehaviour<AppState>.instance.lockWidgets = false;
		Action<MonoBehaviour> callback = passed ? _onSuccess : _onReject;
		_onSuccess = null;
		_onReject = null;
		if (callback != null) {
			callback(button);
		}
		Messenger.Broadcast(passed ? "mg_pgSuccess" : "mg_pgReject");
	}
}

/// <summary>
/// One of the gate view's two buttons.
/// </summary>
public class ParentalGateButton : MonoBehaviour {
	public bool pass;

	void OnMouseDownMT() {
		GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.Close(pass, this);
	}
}
