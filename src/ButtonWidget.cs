using System;
using FullInspector;
using UnityEngine;

/// <summary>
/// Base of every tappable widget: a tap (OnMouseDownMT from the input manager) calls Touch, which
/// plays the click and runs DoTouch unless DoBreakTouch refuses it.
/// </summary>
public abstract class ButtonWidget : BaseBehavior {

	[Serializable]
	public class ButtonWidgetSettings {
		public bool canExecute = true;
		public bool parentalGate;
		public TouchEffectParameters touchEffect;
		public GameObject widget;
	}

	public ButtonWidgetSettings widgetSettings = new ButtonWidgetSettings();

	/// <summary>
	/// Touches being handled right now, over all widgets.
	/// </summary>
	public static int countTouchInProcess;

	/// <summary>
	/// A widget that may not execute, or any widget while AppState locks widgets, ignores taps.
	/// </summary>
	protected virtual bool DoBreakTouch() {
		return !widgetSettings.canExecute || GlobalSingletonBehaviour<AppState>.instance.lockWidgets;
	}

	protected abstract void DoTouch();

	protected virtual void DoAwake() {
	}

	protected virtual void DoStart() {
	}

	protected virtual void DoDestroy() {
	}

	public void Touch() {
		if (DoBreakTouch()) {
			return;
		}
		countTouchInProcess++;
		try {
			MgAudioHelper.Click();
			DoTouch();
		} finally {
			countTouchInProcess--;
		}
	}

	void OnMouseDownMT() {
		Touch();
	}

	void Awake() {
		DoAwake();
	}

	void Start() {
		DoStart();
	}

	void OnDestroy() {
		DoDestroy();
	}
}
