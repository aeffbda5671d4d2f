/*
 * Returns the runtime list of bundle names, read by BundlesInfoFileManager from a JSON resource.
 * It also exposes a switch that gates its Debug.Log output.
 */
using UnityEngine;
using DownloadEventHandler = RemoteAssets.BundleDownloadEventHandler;

namespace RemoteAssets
{
    public class BundleBuilder
    {
        public delegate void BundlesBuildedEventHandler(object sender, BundlesBuildedEventArgs args);

        public static event BundlesBuildedEventHandler BundlesBuilded;

        private static bool _loggingEnabled = true;
        public static bool LoggingEnabled
        {
            get { return _loggingEnabled; }
            set { _loggingEnabled = value; }
        }

        public static string[] GetBundleNamesRuntime()
        {
            return BundlesInfoFileManager.GetAllRecordsRuntime();
        }

        private static void Log(string message)
        {
            // Messages print only while LoggingEnabled is true, which is the default.
            if (true == LoggingEnabled)
            {
                Debug.Log(message);
            }
        }
    }
}
