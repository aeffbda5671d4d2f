using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DownloadEventHandler = RemoteAssets.BundleDownloadEventHandler;

namespace RENNOVIA.Services.CrossPromotion
{
    /// <summary>
    /// A process-wide cache of loaded bundles, with one loader object per bundle name. The state
    /// field only matters for GetAssetBundle.
    /// </summary>
    public class RuntimeBundleManager
    {
        public RuntimeBundleManager() { }

        struct CompletionJobInfo
        {
            public string bundleName;
            public DownloadEventHandler completion;
        }

        enum ERuntimeBundleManagerState
        {
            Idle,
            Downloads
        }

        ERuntimeBundleManagerState _state = ERuntimeBundleManagerState.Idle;
        static RuntimeBundleManager _instance = null;

        List<CompletionJobInfo> _callbacks = new List<CompletionJobInfo>();
        Dictionary<string, AssetBundle> _cachedBundles = new Dictionary<string, AssetBundle>();

        public static RuntimeBundleManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new RuntimeBundleManager();
            }
            return _instance;
        }
        public event DownloadEventHandler DownloadProgress;
        public event DownloadEventHandler DownloadCompleted;
        public event DownloadEventHandler DownloadFailed;

        public static string[] GetBundleNames()
        {
            return RemoteAssets.BundleBuilder.GetBundleNamesRuntime();
        }

        /// <summary>
        /// This reads _instance without creating it, so it throws if GetInstance has never been
        /// called. It matches by substring, so any cached key inside the name counts as a hit. For
        /// example, the key "promo" matches "promo_big.unity3d".
        /// </summary>
        public static bool CheckBundleLoaded(string bundleName)
        {
            // NOTE: If bundle which contains that any object is loaded/unloaded
            // that bundle will has a new suffix and this test is unnecessary
            var names = _instance._cachedBundles.Keys;

            foreach (var key in names)
            {
                if (bundleName.Contains(key))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every callback registered for the bundle name is served, once, when its download
        /// completes or fails (a failure passes no bundle).
        /// </summary>
        public void GetAssetBundleWithCallback(string bundleName, DownloadEventHandler completion)
        {
            _callbacks.Add(new CompletionJobInfo() { bundleName = bundleName, completion = completion });

            GetAssetBundleAsync(bundleName);
        }

        /// <summary>
        /// Returns a bundle straight away only when it is already cached. Otherwise it starts a
        /// download and returns null. Unless allowMultiThread is set, further requests return null
        /// while any download is running.
        /// </summary>
        public AssetBundle GetAssetBundle(string bundleName, bool allowMultiThread = false)
        {
            AssetBundle cachedBundle;
            TryGetCachedBundle(bundleName, out cachedBundle);

            if (cachedBundle == null)
            {
                // Run bundle downloads
                if (_state == ERuntimeBundleManagerState.Downloads && allowMultiThread == false)
                {
                    return null;
                }

                _state = ERuntimeBundleManagerState.Downloads;

                GetAssetBundleAsync(bundleName);
            }
            return cachedBundle;
        }

        public void GetAssetBundleAsync(string bundleName)
        {
            AssetBundle cachedBundle;
            TryGetCachedBundle(bundleName, out cachedBundle);

            if (cachedBundle != null)
            {
                RemoteAssets.BundleDownloadEventArgs args = new RemoteAssets.BundleDownloadEventArgs(
                            cachedBundle.name, "Downloaded from RAM", 0.0f, 1.0f, cachedBundle);

                // Special situation for Task version
                // Sync with callbacks
                if (!HasCallback(bundleName, args))
                {
                    // Notify subscribers
                    if (DownloadCompleted != null)
                    {
                        DownloadCompleted(args);
                    }
                }

                return;
            }

            // Check bundle loader
            string loaderName = StringUtility.GetBundleLoaderName(bundleName);
            // The loader object's name works as a lock. A second request for a bundle that is
            // still downloading starts no new loader; its callback is served with the first one.
            if (GameObject.Find(loaderName) != null)
            {
                return;
            }

            // Lets go to the internet and check the latest version
            GameObject go = new GameObject(loaderName);

            AzureBundleLoader bundleLoader = go.AddComponent<AzureBundleLoader>();
            bundleLoader.DownloadCompleted += OnDownloadCompleted;
            bundleLoader.DownloadFailed += OnDownloadFailed;
            bundleLoader.ProgressOccured += OnDownloadProgress;
            bundleLoader.Run(bundleName);
        }

        private void TryGetCachedBundle(string bundleName, out AssetBundle cachedBundle)
        {
            _cachedBundles.TryGetValue(bundleName, out cachedBundle);
        }

        private bool HasCallback(string bundleName, RemoteAssets.BundleDownloadEventArgs args)
        {
            if (_callbacks.Any(call => { return call.bundleName == bundleName; }))
            {
                // FindAll keeps the order, so callbacks are run in the order they were registered.
                List<CompletionJobInfo> existingJobs = _callbacks.FindAll(call => { return call.bundleName == bundleName; });

                // Remove handled info
                _callbacks.RemoveAll(call => { return call.bundleName == bundleName; });

                // Notify subscribers
                existingJobs.ForEach(job => job.completion(args));

                // In this case return true & do nothing
                return true;
            }

            return false;
        }

        private void OnDownloadProgress(RemoteAssets.BundleDownloadEventArgs args)
        {
            // Notify subscribers
            if (DownloadProgress != null)
            {
                DownloadProgress(args);
            }
        }

        private void OnDownloadFailed(RemoteAssets.BundleDownloadEventArgs args)
        {
            // Stop any downloads
            _state = ERuntimeBundleManagerState.Idle;   // Really not needed because runtime manager allow any crossthread downloads

            // Sync with callbacks, which wait under the requested name, without the loader's ".unity3d"
            if (!HasCallback(System.IO.Path.GetFileNameWithoutExtension(args.BundleName), args))
            {
                // Notify subscribers
                if (DownloadFailed != null)
                {
                    DownloadFailed(args);
                }
            }
        }

        private void OnDownloadCompleted(RemoteAssets.BundleDownloadEventArgs args)
        {
            _state = ERuntimeBundleManagerState.Idle;

            // Cache fresh bundle
            _cachedBundles.Add(args.BundleName, args.Bundle);

            // Sync with callbacks, which wait under the requested name, without the ".unity3d" of the file
            if (!HasCallback(System.IO.Path.GetFileNameWithoutExtension(args.BundleName), args))
            {
                // Notify subscribers
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(args);
                }
            }
        }
    }
}
