/*
 * Holds the cross promotion config as a CrossPromoState loaded from saved data, and replaces it
 * when remote settings announce a new code version. A positive version that differs from the held
 * one starts a download of this app's config, falling back to the global config; a response is
 * taken only if its version matches and it saves to file. waitingForUpdate stays true for the
 * whole download, and CrossManager.Start polls it. GetAppList serves per-language app lists,
 * cached on first request, filtered by IsLegit and reduced to one entry per appTag.
 */
using UnityEngine;
using RENNOVIA.Services.CrossPromotion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using MgCommonUtils = MageCommonTools.MgCommonTools;
using Unity3dAzure.StorageServices;

namespace RENNOVIA.Services.CrossPromotion
{
    public class CrossPromoStateController : GlobalSingletonBehaviour<CrossPromoStateController>
    {
        /// <summary>
        /// Set in DoAwake; combined with "_codeVersion" and "_storageKey" to form the remote
        /// settings keys.
        /// </summary>
        public string _playerPrefPrefix;

        private bool _waitingForUpdate = false;

        private CrossPromoState _dataInstanceContainer;
        /// <summary>
        /// Filled on the first GetAppList call for each language and never cleared, so replacing
        /// _dataInstanceContainer doesn't change a list that was already cached.
        /// </summary>
        private Dictionary<MageAppUILang, List<AppBundleInfo>> _requestedTags;
        
        private RemoteSettings.UpdatedEventHandler        remoteUpdateHandler;

        public CrossPromoState                               dataInstance
        {
            get
            {
                return _dataInstanceContainer;
            }
        }

        public bool                                          waitingForUpdate
        {
            get
            {
                return _waitingForUpdate;
            }
        }

        /// <summary>
        /// Example: tags [A, B, A], all legit, give [A, B], keeping the first A. With no data
        /// instance or a null list, an empty list is cached for that language.
        /// </summary>
        public List<AppBundleInfo> GetAppList(MageAppUILang lang)
        {
            if ( _requestedTags == null )
            {
                _requestedTags = new Dictionary< MageAppUILang, List<AppBundleInfo>>();
            }
            
            List<AppBundleInfo> resultList = new List<AppBundleInfo>();
            if ( !_requestedTags.ContainsKey( lang ))
            {
                if ( _dataInstanceContainer != null )
                {
                    List<AppBundleInfo> appList = _dataInstanceContainer.GetTagsListForLanguage( lang );
                    
                    if ( appList != null )
                    {
                        resultList = appList.Where(t => t.IsLegit(lang)).GroupBy(x => x.appTag).Select(x => x.First()).ToList();
                    }
                }
                _requestedTags.Add( lang, resultList );
            }
            else
            {
                // IsLegit is evaluated again on every call against the cached list.
                resultList = _requestedTags[ lang ].Where(t => t.IsLegit(lang)).GroupBy(x => x.appTag).Select(x => x.First()).ToList();
            }

            return resultList;
        }

        /// <summary>
        /// A missing key or a version of 0 or less does nothing, and so does the version already
        /// held. The waiting flag is set before the coroutine starts so pollers see it at once.
        /// </summary>
        private void HandleRemoteUpdate()
        {
            int newCodeVersion = -1;
            string codeVersionKey = RemoteSettingsWrapper.GetPlatformDependantKey( _playerPrefPrefix + "_codeVersion" );
            if ( RemoteSettings.HasKey( codeVersionKey ) )
            {
                newCodeVersion = RemoteSettings.GetInt( codeVersionKey );
            }

            if ( newCodeVersion > 0 )
            {
                if ( _dataInstanceContainer.IsEqualVersion( newCodeVersion ))
                {
                    return;
                }

                _waitingForUpdate = true;
                StartCoroutine( AsyncRemoteDataUpdate( newCodeVersion ) );
            }
        }

        /// <summary>
        /// Accepts the response only when the request finished without error, parsed, carries the
        /// announced version and saved to file; otherwise the held data stays unchanged.
        /// </summary>
        private bool ProcessRequestResponce(UnityWebRequest request, int newCodeVersion )
        {
            if ( request.isDone && string.IsNullOrEmpty( request.error ) )
            {
                var responseData = MgBaseJSONData<CrossPromoState>.CreateFromString( request.downloadHandler.text );
                if ( responseData != null && responseData.IsEqualVersion( newCodeVersion ) && responseData.SaveToFile() )
                {
                    _dataInstanceContainer = responseData;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries the app-specific config first and requests the global one, built from an empty
        /// tag, only if the first isn't accepted. The waiting flag is cleared on both paths, even
        /// when both requests fail.
        /// </summary>
        private IEnumerator AsyncRemoteDataUpdate( int newCodeVersion )
        {
            var fileName = CrossPromoState.assetNameWithExtension;
            var configResource = CrossPromoState.BuildRemoteUri( AppSettings.instance.appInfo.appTag );
            // The access key comes with the remote settings that announce the update, so no build holds it.
            var client = new StorageServiceClient( "promostore0", RemoteSettings.GetString( RemoteSettingsWrapper.GetPlatformDependantKey( _playerPrefPrefix + "_storageKey" ), string.Empty ) );
            var url = UrlHelper.BuildQuery( "https://promostore0.example/", string.Empty, configResource );
            var contentLength = 0;
            var headers = new Dictionary<string, string>
            {   { "Content-Type", "json" },
                { "x-ms-blob-content-disposition", "attachment; filename=\"" + fileName + "\"" }
            };
            var request = Auth.CreateAuthorizedStorageRequest( client, Method.GET, configResource, null, headers, contentLength);
            
            // Request and wait for the desired page.
            yield return request.request.SendWebRequest();

            bool updated = ProcessRequestResponce( request.request, newCodeVersion);
            // Disposed only after the response text has been read by ProcessRequestResponce.
            request.request.Dispose();
            if ( updated )
            {
                _waitingForUpdate = false;
                yield break;
            }

            configResource = CrossPromoState.BuildRemoteUri( string.Empty );
            request = Auth.CreateAuthorizedStorageRequest( client, Method.GET, configResource, null, headers, contentLength);
            // Request and wait for global config
            yield return request.request.SendWebRequest();

            ProcessRequestResponce( request.request, newCodeVersion);
            request.request.Dispose();
            _waitingForUpdate = false;
        }
        

        /// <summary>
        /// Saved data is loaded and the prefix is set before subscribing, so HandleRemoteUpdate can
        /// build its key and compare versions.
        /// </summary>
        protected override void DoAwake()
        {
            _dataInstanceContainer = CrossPromoState.CreateInstanceFromSavedData();
            _playerPrefPrefix = MgCommonUtils.GetTypeToPlayerPrefs<CrossPromoState>();
            remoteUpdateHandler = new RemoteSettings.UpdatedEventHandler( HandleRemoteUpdate );
            RemoteSettings.Updated += remoteUpdateHandler;
        }

        protected override void DoDestroy()
        {
            if ( remoteUpdateHandler != null )
            {
                RemoteSettings.Updated -= remoteUpdateHandler;
            }
        }

    }
}
