/*
 * Keeps downloaded promo icons grouped by language and hands out the ones that are ready, filtered
 * and ordered by the app list from CrossPromoStateController. A lazily created CrossBundlesLoader
 * downloads the number of icons set for a language, and its DownloadedIconEvent feeds each icon
 * into the shared _loadedIcons dictionary. Changing language marks idle icons of other languages
 * unused, then loads the current language after a delay. Initialization finishes at once when
 * offline; otherwise Start waits for a remote settings update (up to about one second) and then
 * for the state controller to finish fetching data.
 */
using UnityEngine;
using RENNOVIA.Services.CrossPromotion;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RENNOVIA.Services.CrossPromotion
{
    public class CrossManager : GlobalSingletonBehaviour<CrossManager>
    {
        /// <summary>
        /// Promo count per language; the MageAppUILang.none entry acts as the fallback count for
        /// languages that have no entry of their own.
        /// </summary>
        private Dictionary<MageAppUILang, int>                  _numberOfPromosForLang = null;
        /// <summary>
        /// A language key being present means a download for it was already started, so
        /// LoadPromoForLanguage won't start it twice; created in DoAwake.
        /// </summary>
        private Dictionary<MageAppUILang, List<PromoIconBehaviour>>   _loadedIcons = null;
        private MageAppUILang                               _prevLang;

        private bool _remoteSettingsUpdateReceived = false;
        private bool _subscribedToRemoteSettingsUpdate = false;
        /// <summary>
        /// Time.time deadline that Start waits for: one second after DoAwake, moved to 100 ms after
        /// an accepted remote settings update.
        /// </summary>
        private float _initializationTimeLimit;
        private bool _initialized = false;
        private CrossBundlesLoader _crossLoaderContainer;

        public bool initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// On first access, adds the loader component to this GameObject and subscribes
        /// AddIconToContainer, so every downloaded icon lands in _loadedIcons; DoDestroy
        /// unsubscribes.
        /// </summary>
        private CrossBundlesLoader _crossLoader
        {
            get {
                if ( _crossLoaderContainer == null )
                {
                    _crossLoaderContainer = gameObject.AddComponent<CrossBundlesLoader>();
                    _crossLoaderContainer.DownloadedIconEvent += AddIconToContainer;
                }
                return _crossLoaderContainer;
            }
        }
        
        /// <summary>
        /// Overwrites an existing count, but a language already present in _loadedIcons is not
        /// downloaded again with the new value.
        /// </summary>
        public void SetNumberOfPromosForLanguage( MageAppUILang lang, int numberOfPromos )
        {
            if ( _numberOfPromosForLang == null )
            {
                _numberOfPromosForLang = new Dictionary<MageAppUILang, int>();
            }

            if ( !_numberOfPromosForLang.ContainsKey( lang ))
            {
                _numberOfPromosForLang.Add( lang, numberOfPromos );
            }
            else
            {
                _numberOfPromosForLang[ lang ] = numberOfPromos;
            }
        }
        
        public void LoadPromoForCurrentLanguage()
        {
            LoadPromoForLanguage( AppState.instance.currentLang );
        }

        public List<PromoIconBehaviour> GetIconsForCurrentLanguage()
        {
            return GetIconsForLanguage( AppState.instance.currentLang );
        }

        /// <summary>
        /// Scans icons of every language, returns each active one to this manager's transform and
        /// hides its banner.
        /// </summary>
        public void HideAllActiveIcons()
        {
            foreach ( var group in _loadedIcons.Values )
            {
                foreach ( var element in group )
                {
                    if ( element != null && element.isActive )
                    {
                        element.ResetPrefab( transform );
                        if (element.banner != null)
                        {
                            element.banner.Hide();
                        }
                        element.isActive = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only inactive icons of other languages are marked unused, so an icon on screen is left
        /// alone. Restarting the coroutine means rapid switches trigger a single load,
        /// loadNewLangDelay seconds after the last change.
        /// </summary>
        public void ChangedLanguage()
        {
            foreach ( var pair in _loadedIcons )
            {
                if ( pair.Key != AppState.instance.currentLang )
                {
                    foreach ( var icon in pair.Value )
                    {
                        if ( icon != null && !icon.isActive )
                        {
                            icon.MarkAsUnused();
                        }
                    }
                }
            }

            // The coroutine was started by name, so it can only be stopped by name.
            StopCoroutine( "WaitingForLanguage" );
            StartCoroutine( "WaitingForLanguage" );
        }

        /// <summary>
        /// Keeps in each language list only icons whose appTag is still in the state controller's
        /// app list and unloads the rest; destroyed icons are dropped without Unload. Languages
        /// left empty are removed, and their loader data is cleared unless it is the current
        /// language.
        /// </summary>
        private void CheckIconsList()
        {
            var toRemove = new List<MageAppUILang>();
            
            foreach ( var pair in _loadedIcons )
            {
                if ( pair.Value != null )
                {
                    // The list is cleared and refilled below, so it is iterated through a copy;
                    // empty languages are removed after the loop because changing the dictionary
                    // during foreach would throw.
                    var iconsCpy = new List<PromoIconBehaviour>( pair.Value );
                    var tmpIconsPack = new List<PromoIconBehaviour>();
                    var allowedTags = CrossPromoStateController.instance.GetAppList( pair.Key );
                    foreach ( var elem in iconsCpy )
                    {
                        if ( !elem )
                        {
                            continue;
                        }

                        if ( allowedTags.FindIndex( tagData => tagData.appTag == elem.appTag ) == -1 )
                        {
                            elem.Unload();
                            continue;
                        }
                        
                        tmpIconsPack.Add( elem );
                    }
                    pair.Value.Clear();
                    if( tmpIconsPack.Count != 0 )
                        pair.Value.AddRange( tmpIconsPack );
                    else
                        toRemove.Add( pair.Key );
                }
            }

            foreach ( var language in toRemove )
            {
                if ( _loadedIcons.ContainsKey( language ) && _loadedIcons[ language ].Count == 0 )
                {
                    _loadedIcons.Remove( language );
                    if ( language != AppState.instance.currentLang )
                    {
                        _crossLoader.ClearLangData( language );
                    }
                }
            }
        }

        private void LoadPromoForLanguage( MageAppUILang lang )
        {
            if ( _crossLoader == null || _loadedIcons == null || _numberOfPromosForLang == null || _loadedIcons.ContainsKey( lang ) )
            {
                return;
            }

            // Example: lang has no count and counts hold {none: 3}, so safeLang is none and 3
            // icons are requested for lang. If neither entry exists or the count is 0 or less,
            // nothing is registered and a later call can try again.
            var safeLang = _numberOfPromosForLang.ContainsKey( lang ) ? lang : MageAppUILang.none;
            if ( !_numberOfPromosForLang.ContainsKey( safeLang ) || _numberOfPromosForLang[ safeLang ] <= 0 )
            {
                // invalid language 
                return;
            }

            // Registered before the download so repeated calls return early while icons are still
            // arriving; AddIconToContainer appends to this list.
            _loadedIcons.Add( lang, new List<PromoIconBehaviour>() );
            _crossLoader.RunDownloader( lang, _numberOfPromosForLang[ safeLang ] );
        }

        /// <summary>
        /// CheckIconsList may remove the language entirely, hence the second check. The result is a
        /// new list of ready icons with allowed tags, sorted by their position in the app list, and
        /// every returned icon is marked used. Example: app list [B, A] with ready icons A and B
        /// gives [B, A].
        /// </summary>
        private List<PromoIconBehaviour> GetIconsForLanguage( MageAppUILang lang )
        {
            if ( _loadedIcons == null || !_loadedIcons.ContainsKey( lang ) )
            {
                return new List<PromoIconBehaviour>();
            }

            CheckIconsList();

            if ( !_loadedIcons.ContainsKey( lang ) )
            {
                return new List<PromoIconBehaviour>();
            }
            
            var promoPack = new List<PromoIconBehaviour>( _loadedIcons[ lang ] );
            
            var availableTags = CrossPromoStateController.instance.GetAppList( lang );
            promoPack.RemoveAll( loadedItem => loadedItem == null || !loadedItem.isReady ||
                                               ( availableTags.FindIndex( tagData => tagData.appTag == loadedItem.appTag ) == -1 ) );

            promoPack = promoPack.OrderBy(icon => availableTags.FindIndex(item => item.appTag == icon.appTag)).ToList();
            foreach ( var icon in promoPack )
            {
                if ( icon != null )
                {
                    icon.MarkAsUsed();
                }
            }

            return promoPack;
        }
        
        /// <summary>
        /// Re-creates a missing list, so icons still arriving for a language that CheckIconsList
        /// removed bring its entry back.
        /// </summary>
        private void AddIconToContainer( PromoIconBehaviour iconCtrlComp )
        {
            if ( iconCtrlComp == null )
            {
                return;
            }

            if ( !_loadedIcons.ContainsKey( iconCtrlComp.language ) )
            {
                _loadedIcons.Add( iconCtrlComp.language, new List<PromoIconBehaviour>() );
            }
            
            _loadedIcons[ iconCtrlComp.language ].Add( iconCtrlComp );
        }

        private IEnumerator WaitingForLanguage()
        {
            yield return new WaitForSeconds( CrossConstants.loadNewLangDelay );
            LoadPromoForCurrentLanguage();
        }

        /// <summary>
        /// Once accepted, the handler unsubscribes itself and shortens the deadline to 100 ms, so
        /// Start moves on to waiting for the state controller.
        /// </summary>
        private void OnRemoteSettingsUpdated()
        {
            // first frame is sometimes kind of delayed and we get it before PromoInitialized() call.
            //We could go PromoInitialized() -> OnRemoteSettingsUpdated() -> AsyncRemoteDataUpdate() -> PromoInitialized() -> ... 
            if ( Time.frameCount >= 2 )
            {
                _initializationTimeLimit = Time.time + 0.100f;
                RemoteSettings.Updated -= OnRemoteSettingsUpdated;
                _subscribedToRemoteSettingsUpdate = false;
                _remoteSettingsUpdateReceived = true;
            }
        }

        
        /// <summary>
        /// Offline devices are marked initialized without subscribing; otherwise a one second
        /// deadline is set and the remote settings update is awaited.
        /// </summary>
        protected override void DoAwake()
        {
            _loadedIcons = new Dictionary<MageAppUILang, List<PromoIconBehaviour>>();
            
            transform.position = new Vector3( -10000, -10000, 10000 );
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.identity;

            if ( Application.internetReachability == NetworkReachability.NotReachable )
            {
                _initialized = true;
            }
            else
            {
                _initializationTimeLimit = Time.time + 1.0f;
                _subscribedToRemoteSettingsUpdate = true;
                RemoteSettings.Updated += OnRemoteSettingsUpdated;
            }
        }
        
        /// <summary>
        /// Runs as a coroutine. If no update arrives before the deadline,
        /// _remoteSettingsUpdateReceived stays false and the second loop is skipped, so
        /// initialization completes after about one second anyway.
        /// </summary>
        private IEnumerator Start()
        {
            if ( _initialized )
            {
                yield break;
            }
            
            while ( Time.time < _initializationTimeLimit )
            {
                yield return new WaitForEndOfFrame();
            }
        
            // wait for data if needed or in case we didn't get a valid callback in time just exit the waiting loop
            while ( _remoteSettingsUpdateReceived && CrossPromoStateController.instance.waitingForUpdate )
            {
                yield return new WaitForEndOfFrame();
            }
            
            _initialized = true;
        }
        
        /// <summary>
        /// Removes the RemoteSettings handler only if OnRemoteSettingsUpdated hasn't already done
        /// so.
        /// </summary>
        protected override void DoDestroy()
        {
            if ( _crossLoaderContainer != null )
            {
                _crossLoaderContainer.DownloadedIconEvent -= AddIconToContainer;
            }

            if ( _subscribedToRemoteSettingsUpdate )
            {
                RemoteSettings.Updated -= OnRemoteSettingsUpdated;
            }
        }
    }
}
