namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// Displaying banners and entering other app's store directly through hitting a button is a very risky thing, so all this locking behaviour was created to prevent accidental touches, mostly from other games.
	/// Banners also covering the entire screen, so a lot of checking was added to ensure that appearing from nowhere doesn't alarm the user.
	/// </summary>
	public class PromoTouchBehaviour {

		#region variables

		// for setting up touch parameters
		private ButtonWidget _comp;

		#endregion
		#region initialization

		// constructor
		public PromoTouchBehaviour(ButtonWidget touchComp) {
			// May be null; every parameter read or write checks _hasComp before touching it.
			_comp = touchComp;
		}

		#endregion
		#region API methods

		// to allow assigning/changing touch effect params dynamically
		public TouchEffectParameters GetTouchParameters() {
			return _hasComp ? _comp.widgetSettings.touchEffect : new TouchEffectParameters();
		}

		public void SetTouchParameters(TouchEffectParameters newParameters) {
			if(_hasComp) {
				_comp.widgetSettings.touchEffect = newParameters;
			}
		}

		public void EnableDefaultPGBehaviour() {
			// Raises the event directly; with no subscriber attached this throws, so owners
			// subscribe via SetTouchComponent first.
			EnableDefaultPGEvent();
		}

		public void OverwriteDefaultPGBehaviour(bool enable) {
			// Tells the owner to turn off its default gate handling, then applies the explicit
			// setting; this needs a component with widgetSettings.
			DisableDefaultPGEvent();
			_comp.widgetSettings.parentalGate = enable;
		}

		#endregion
		#region EXTERNAL EVENTS

		public delegate void SetDefaultPGEventEventHandler();
		public event SetDefaultPGEventEventHandler EnableDefaultPGEvent;
		public event SetDefaultPGEventEventHandler DisableDefaultPGEvent;

		#endregion

		/* GETTERS & SETTERS */

		// general component checking
		private bool _hasComp {
			get {
				// Both the button and its settings must exist before touch parameters are read or
				// written.
				return _comp != null && _comp.widgetSettings != null;
			}
		}
	}
}
