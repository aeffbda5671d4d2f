/*
 * Handles the rating dialog's yes button: a touch records the user's rating and opens the review
 * page, first passing a parental gate when the widget settings ask for one. It can also replay a
 * particle effect, first after startDelay seconds and then at random intervals between minDelay
 * and maxDelay. The effect stops while a parental gate view is shown, and restarts with a zeroed
 * timer on gate success or rejection.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

public class RateUIViewYesBtn : ReviewButton {

	[InspectorTooltip("Позволяет скрипту периодически включать эффект из частиц.")]
	[InspectorCategory("Action")]
	[InspectorOrder(1.1)]
	public bool	controlParticles;

	[InspectorCategory("Action")]
	[InspectorOrder(1.2)]
	public ParticleSystem particlesComp;

	[InspectorCategory("Action")]
	[InspectorOrder(1.3)]
	public float startDelay = 2.5f;

	[InspectorCategory("Action")]
	[InspectorOrder(1.4)]
	public float minDelay = 4f;

	[InspectorCategory("Action")]
	[InspectorOrder(1.5)]
	public float maxDelay = 7f;

	bool	_noEffect;
	float	_effectDelay;
	float 	_timer;	

	void OpenLink () {
		RateUIViewDLCControl.RegisterUserRating ();
		ReviewRequestProxy.OpenReview ();
	}

	protected override void DoTouch () {
		if (widgetSettings.parentalGate) {
			GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView
			(
				(p) => {
					OpenLink ();
				},
				(r) => {
					RateUIViewAnalytics.YesBtnRejectPG();
				}
			);
		} else {
			OpenLink ();
		}
	}
		
	/// <summary>
	/// A false result leaves the effect state unchanged.
	/// </summary>
	void OnPgShowUIView (bool result) {
		if (result) {
			_noEffect = true;
		}
	}

	void OnPgSuccessOrReject () {
		_noEffect = false;
		_timer = 0f;
	}

	protected override void DoAwake () {
		// Without particles, the effect stays off and no parental-gate listeners are added.
		if (!controlParticles || particlesComp == null) {
			_noEffect = true;
			return;
		}

		_effectDelay = startDelay;
		_timer = 0f;
		_noEffect = false;

		// даем старт анимации после тапа по кнопке линка для ParentalGate случая
		Messenger.AddListener<bool> ("mg_pgShowUIView", OnPgShowUIView);
		Messenger.AddListener ("mg_pgSuccess", OnPgSuccessOrReject);
		Messenger.AddListener ("mg_pgReject", OnPgSuccessOrReject);
	}

	void Update () {
		if (_noEffect) {
			return;
		}

		// Example: with startDelay 2.5, the effect plays once the accumulated time reaches 2.5.
		// The next delay is then drawn at random and the timer restarts from zero.
		if (_timer >= _effectDelay) {
			particlesComp.Play (true);
			_effectDelay = Random.Range (minDelay, maxDelay);
			_timer = 0f;
		}

		_timer += Time.deltaTime;

	}

	protected override void DoDestroy () {
		if (Messenger.eventTable.ContainsKey ("mg_pgShowUIView")) {
			Messenger.RemoveListener<bool> ("mg_pgShowUIView", OnPgShowUIView);
		}

		if (Messenger.eventTable.ContainsKey ("mg_pgSuccess")) {
			Messenger.RemoveListener ("mg_pgSuccess", OnPgSuccessOrReject);
		}

		if (Messenger.eventTable.ContainsKey ("mg_pgReject")) {
			Messenger.RemoveListener ("mg_pgReject", OnPgSuccessOrReject);
		}
	}
}
