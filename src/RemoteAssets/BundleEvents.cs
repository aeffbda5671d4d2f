/*
 * Defines immutable event arguments for bundle build and bundle download handlers, with every
 * value fixed in the constructor. It also defines two serializable wrappers that hold arrays in a
 * named field, the shape JsonUtility needs because it does not parse a bare top-level JSON array.
 */
using System;
using UnityEngine;

namespace RemoteAssets
{
    #region Event arguments
    public class BundlesBuildedEventArgs : EventArgs
    {
        readonly private string[] _bundleNames;
        readonly private int _bundlesQuantity;

        readonly private string _location;

        public BundlesBuildedEventArgs(string[] bundleNames, string location)
        {
            _location = location;

            _bundleNames = bundleNames;
            // The count is taken here, so a null bundleNames array throws at construction.
            _bundlesQuantity = _bundleNames.Length;
        }

        #region Properties

        public int BundlesQuantity
        {
            get
            {
                return _bundlesQuantity;
            }
        }

        public string[] BundleNames
        {
            get
            {
                return _bundleNames;
            }
        }

        public string Location
        {
            get
            {
                return _location;
            }
        }

        #endregion
    }

    #region Bundle download
    public class BundleDownloadEventArgs : EventArgs
    {
        readonly private float _downloadSize;
        readonly private float _progress;

        readonly private string _name;

        readonly private string _message;
        readonly private AssetBundle _bundle;


        /// <summary>
        /// downloadSize holds a byte count as a float. The shown callers pass a progress of 0 on
        /// failure, the downloaded/Content-Length ratio while loading and 1 on completion. The
        /// bundle is null except on completion.
        /// </summary>
        public BundleDownloadEventArgs(string name, string message, float downloadSize, float downloadProgress, AssetBundle bundle = null)
        {
            _name = name;

            _downloadSize = downloadSize;
            _progress = downloadProgress;

            _message = message;

            _bundle = bundle;
        }

        #region Properties

        public float DownloadSize
        {
            get
            {
                return _downloadSize;
            }
        }

        public float DownloadProgress
        {
            get
            {
                return _progress;
            }
        }

        /// <summary>
        /// The Azure loader passes the file name with ".unity3d" for progress and failure, but the
        /// bundle's own name on completion.
        /// </summary>
        public string BundleName
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Holds the request error text, string.Empty on a fresh download, or "Downloaded from RAM"
        /// for a cached bundle.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
        }

        public AssetBundle Bundle
        {
            get
            {
                return _bundle;
            }
        }
        #endregion
    }
    #endregion
    #endregion

    #region Arrays and structs
    [Serializable]
    public class BundleRecordsArray
    {
        /// <summary>
        /// Maps the bundles_info JSON shape, an object with a "Records" array.
        /// </summary>
        public BundleRecordData[] Records;
    }

    [Serializable]
    public class BundleNamesArray
    {
        /// <summary>
        /// Maps the bundle_names JSON shape, an object with a "BundleNames" array.
        /// </summary>
        public string[] BundleNames;
    }
    #endregion
}
