/*
 * Downloads one asset bundle from Azure blob storage with an authorized GET request and reports
 * progress, completion or failure through three events. Run fixes the bundle name and path once,
 * then PerformDownload starts the LoadAssetBundleURL coroutine unless one is running, with
 * _isDownloading guarding re-entry. A failure goes through OnBundleDownloadFailed, which raises
 * DownloadFailed and schedules WaitAndRestartBundleLoader to call PerformDownload again after a
 * delay. When the download finishes, the loader disposes the request and destroys its own game
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.Networking;

using Unity3dAzure.StorageServices;

using DownloadEventHandler = RemoteAssets.BundleDownloadEventHandler;

namespace RENNOVIA.Services.CrossPromotion
{
    public class AzureBundleLoader : MonoBehaviour
    {
        string _fullBundleName;
        string _url;

        bool _isDownloading;
        bool _waitingToRepeatRequest;

        public event DownloadEventHandler ProgressOccured;
        public event DownloadEventHandler DownloadCompleted;
        public event DownloadEventHandler DownloadFailed;

        public void Run(string bundleName)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                return;
            }
            
            // Once a name is set, later Run calls on the same loader are ignored, so one loader
            // serves only one bundle.
            if (!string.IsNullOrEmpty(_fullBundleName))
            {
                return;
            }

            // Dittach bundle loader till next update
            DontDestroyOnLoad(gameObject);

            // For example "level1" becomes "level1.unity3d", and the path ends in
            // "app-communication/release/<short name>/level1.unity3d".
            _fullBundleName = bundleName + ".unity3d";

            // Recompute url
            _url = string.Format("{0}/{1}/{2}/{3}", "app-communication",
                "release", StringUtility.GetShortBundle(bundleName), _fullBundleName);
            
            PerformDownload();
        }

        private void PerformDownload()
        {
            // Perform bundle downloading
            if (_isDownloading)
            {
                return;
            }

            // Set before the coroutine starts, so a second PerformDownload in the same frame
            // returns at the guard above.
            _isDownloading = true;

            StartCoroutine(LoadAssetBundleURL());
        }

        private IEnumerator LoadAssetBundleURL()
        {
            // Init azure handlers            
            // The access key comes with the remote settings, so no build holds it.
            StorageServiceClient client = new StorageServiceClient("YOUR_AZURE_ACCOUNT_NAME", RemoteSettings.GetString(RemoteSettingsWrapper.GetPlatformDependantKey("cp_storageKey"), string.Empty));
            BlobService blobService = client.GetBlobService();

            // Prepare request
            Dictionary<string, string> headers = new Dictionary<string, string>();

            // _fullBundleName has no directory part, so this yields the same name, which goes into
            // the Content-Disposition header.
            string file = System.IO.Path.GetFileName(_fullBundleName);

            headers.Add("x-ms-blob-content-disposition", string.Format("attachment; filename=\"{0}\"", file));
            headers.Add("x-ms-blob-type", "BlockBlob");

            // Url must contains version
            StorageRequest request = Auth.CreateAuthorizedStorageRequest(client, Method.GET, _url, null, headers);

            // Prepare and send request
            DownloadHandlerAssetBundle handler = new DownloadHandlerAssetBundle(request.request.url, new Hash128(1, 1, 1, 1), 0);
            request.request.downloadHandler = handler;
            request.request.Send();

            if (request.request == null)
            {
                OnBundleDownloadFailed(new RemoteAssets.BundleDownloadEventArgs(_fullBundleName, "Request is empty for some reason!", 0.0f, 0.0f, null));
                yield break;
            }

            // The request is polled once per frame until its progress reaches 1. An error at any
            // point ends the coroutine through the failure path.
            while (request.request.downloadProgress < 1)
            {
                if (!string.IsNullOrEmpty(request.request.error))
                {
                    OnBundleDownloadFailed(new RemoteAssets.BundleDownloadEventArgs(_fullBundleName, request.request.error, 
                        request.request.downloadedBytes, 0.0f, null));
                    request.request.Dispose();
                    yield break;
                }                

                if (ProgressOccured != null)
                {
                    // Notify that some bytes are downloaded
                    Dictionary<string, string> responseHeaders = request.request.GetResponseHeaders();
                    string contentLength;

                    if (responseHeaders != null && responseHeaders.TryGetValue("Content-Length", out contentLength))
                    {
                        // Progress is the ratio of bytes downloaded so far to the Content-Length
                        // header. For example, 512000 of 1024000 bytes gives 0.5. Without the header
                        // (a chunked answer) no progress is reported.
                        float progress = ((float)request.request.downloadedBytes / (float)System.Convert.ToDouble(contentLength));
                        ProgressOccured(new RemoteAssets.BundleDownloadEventArgs(
                            _fullBundleName, request.request.error, request.request.downloadedBytes, progress, null));
                    }
                }
                yield return null;
            }

            // The bundle is taken from the handler only when someone listens for completion and no
            // cached bundle name is contained in this file name. Otherwise the request is only
            // disposed.
            if (DownloadCompleted != null && !RuntimeBundleManager.CheckBundleLoaded(_fullBundleName))
            {
                AssetBundle bundle = handler.assetBundle;

                // A finished download that yields no bundle is treated as a failure, which
                // schedules another attempt.
                if (bundle == null)
                {
                    // Try to redownload bundle
                    OnBundleDownloadFailed(new RemoteAssets.BundleDownloadEventArgs(_fullBundleName, request.request.error, 
                        request.request.downloadedBytes, 0.0f, null));
                    request.request.Dispose();
                    yield break;
                }
                else
                {
                    // The bundle's own name is passed rather than _fullBundleName.
                    // RuntimeBundleManager uses this name as its cache key.
                    DownloadCompleted(new RemoteAssets.BundleDownloadEventArgs(
                        bundle.name, string.Empty, (float)request.request.downloadedBytes, 1.0f, bundle));
                }
            }

            request.request.Dispose();
            _isDownloading = false;
            // Removing the object also removes its name from the scene, so a later GameObject.Find
            // for this loader name finds nothing and a new loader can start.
            Destroy(gameObject);
        }

        private void OnBundleDownloadFailed(RemoteAssets.BundleDownloadEventArgs args)
        {
            // Cleared first so the restart's PerformDownload gets past the _isDownloading guard.
            _isDownloading = false;

            // While a restart is pending, further failures raise no event and schedule no second
            // restart.
            if (_waitingToRepeatRequest)
            {
                return;
            }
            
            _waitingToRepeatRequest = true;

            if (DownloadFailed != null)
            {
                DownloadFailed(args);
            }

            StartCoroutine(WaitAndRestartBundleLoader());
        }

        private IEnumerator WaitAndRestartBundleLoader()
        {
            // Waits 600 seconds, ten minutes. DontDestroyOnLoad in Run keeps the object alive
            // across scene loads meanwhile.
            yield return new WaitForSeconds(600f);

            _waitingToRepeatRequest = false;

            PerformDownload();
        }
    }
}
