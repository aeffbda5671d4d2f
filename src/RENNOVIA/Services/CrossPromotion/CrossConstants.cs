/*
 * Shared constants for cross-promotion: bundle-name markers, object and asset names, log messages,
 * and two delays that a remote setting can override over the app's configured values.
 */
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	public static class CrossConstants
	{
		/// <summary>
		/// StringUtility builds the "prefab-" prefix from the first of these and searches full
		/// bundle names for the other two, ignoring case.
		/// </summary>
		public static readonly string defaultPrefabBundleName	= "prefab";
		public static readonly string defaultIcoBundleName		= "ico";
		public static readonly string defaultBannerBundleName	= "banner";

		public static readonly string cancelButtonPrefabName = "close_control";
		/// <summary>
		/// Same text as the default file name in AdditionalBannerSettings' CreateAssetMenu
		/// attribute.
		/// </summary>
		public static readonly string additionalBannerComponentsPath			= 	"Additional settings for banner";
		public static readonly string bannerOpenAppLinkName = "button_open_app_link";
		public static readonly string crossDefaultBannerPath = "default_banner_for_cross";
		public static readonly string noCustomCancelButtongSetWarning 			= 	"AdditionalBannerSettings::No custom cancel button was set.";

		private static readonly string _loadNewLangDelayKey			= "TEST_cp_loadNewLangDelay";
        private static readonly string _unloadUnusedPromoDelayKey	= "TEST_cp_unloadUnusedPromoDelay";

        /// <summary>
        /// The remote key is checked on every read and wins whenever it is present, whatever its
        /// value, zero included; otherwise AppSettings.instance must already exist to supply the
        /// promo value.
        /// </summary>
        public static float loadNewLangDelay {
            get {
				if (RemoteSettings.HasKey(_loadNewLangDelayKey))
					return RemoteSettings.GetFloat(_loadNewLangDelayKey);
                return AppSettings.instance.promo.loadNewLangDelay;
            }
        }

		/// <summary>
		/// Same precedence as loadNewLangDelay, with its own remote key.
		/// </summary>
		public static float unloadUnusedPromoDelay {
            get {
				if (RemoteSettings.HasKey(_unloadUnusedPromoDelayKey))
					return RemoteSettings.GetFloat(_unloadUnusedPromoDelayKey);
                return AppSettings.instance.promo.unloadUnusedPromoDelay;
            }
        }

		#region ERRORS
		/// <summary>
		/// Format string taking the prefab name as {0} and the bundle name as {1}.
		/// </summary>
		public static readonly string noPrefabError				= 	"CrossManager::No prefab {0} in bundle {1}";
		public static readonly string noCallbackError			= 	"CrossManager::No callback was provided.";
		public static readonly string initWasNotCalledError		= 	"CrossManager::Init was not called.";
		public static readonly string activePromosName			= 	"active_promo_instance";
		public static readonly string noDefaultCancelButtongSetError 			= 	"AdditionalBannerSettings::No default cancel button was set.";
		#endregion
	}
}
