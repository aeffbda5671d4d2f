/*
 * Static holder for one push notification's contents, shared across the process: app and paid-app
 * identifiers, title, subtitle, body and a banner texture. appID and paidAppID only read the
 * bundle ID fields. ClearData puts every field back to its initial value, empty strings and
 * Unity's built-in black texture. It replaces the banner reference without destroying the texture
 * assigned before.
 */
using UnityEngine;

namespace ZalteRex.Services.Push
{
    public static class PushNotificationState
    {
            public static string appID
            {
                get { return PushNotificationState.bundleID; }
            }

            public static string paidAppID
            {
                get { return PushNotificationState.paidBundleID; }
            }

            public static string bundleID = string.Empty;

            public static string paidBundleID = string.Empty;

   		    public static string appleID = string.Empty;

     		public static string paidAppleID = string.Empty;

            public static string body = string.Empty;

            public static string title = string.Empty;

            public static string subtitle = string.Empty;

            public static Texture2D banner = Texture2D.blackTexture;

            public static void ClearData()
            {
                PushNotificationState.bundleID = string.Empty;
                PushNotificationState.paidBundleID = string.Empty;
                PushNotificationState.appleID = string.Empty;
                PushNotificationState.paidAppleID = string.Empty;
                PushNotificationState.body = string.Empty;
                PushNotificationState.title = string.Empty;
                PushNotificationState.subtitle = string.Empty;
                PushNotificationState.banner = Texture2D.blackTexture;
            }
        }
}
