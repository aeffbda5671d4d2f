using UnityEngine;
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.DynamicLinks;

/// <summary>
/// Banner buttons follow the same structure as the other cross-promotion prefabs, but they have multiple back buttons for closing themselves, and an opening button to the target link's app. The prefab itself is meant to fill all the screen while another app is running, to prevent overloading of the game banners, and should be appropriately managed by the banner button.
/// Such buttons, when hitting a touch component, currently open the UI View Manager, a feature in the Mage App Engine library tool which allows having an empty game object containing the logic for opening a UI in a customly managed container, and without having to deal with scene managment and loading another scene, which is also unnecesary.
/// </summary>
namespace RemoteAssets.CrossManagement.Utils {
	public class DefaultBannerButtonBehaviour : MonoBehaviour {

		#region variables

		/// <summary>
		/// Static, so every banner button reads the tag set most recently, not one bound to this
		/// instance.
		/// </summary>
		public static string appTag;			// while getting banner app tag, there might be an overlapse in loading operations (if loading a banner for a second time while it hasn't finished loading the first time). For that, a static var is kept updated
		public InvokeCloseUIView comp;

		#endregion
		#region EXTERNAL EVENTS

		// touch function
		public void OnTouch() {
			// need to add audio because default click audio is in container and container gets destroyed while destroyable game object keeps running
			MgAudioHelper.Click();

			// The gate is used only when settings overwrite the default and enable it; otherwise
			// the app opens at once.
			bool needsParentalGate = true;
			AppSettings.PromoSettings.PromoPrefabSettings cfg = AppSettings.instance.promo.defaultBannerSettings;
			if(cfg.button.overwriteParentalGateBehaviour) {
				needsParentalGate = cfg.button.enableParentalGate;
			} else {
				needsParentalGate = false;
			}
			
			if(needsParentalGate) {
				// The app opens only from the gate callback, and comp is not run on this path.
				GlobalSingletonBehaviour<AppState>.instance.parentalGateSvc.CreateUIView((MonoBehaviour p) => {
					GlobalSingletonBehaviour<AppsIdentifiersContoller>.instance.OpenApp(appTag);
				});


			} else {
				// Opens the app first, then closes the view if a close component was assigned.
				GlobalSingletonBehaviour<AppsIdentifiersContoller>.instance.OpenApp(appTag);
				if(comp != null) {
					comp.Run();
				}
			}
		}

		#endregion
	}
}
