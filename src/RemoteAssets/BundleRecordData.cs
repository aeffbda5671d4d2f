using System;

namespace RemoteAssets
{
    /// <summary>
    /// One record of the bundles info file; the field name matches its JSON key.
    /// </summary>
    [Serializable]
    public class BundleRecordData
    {
        public string BundleName;
    }

    /// <summary>
    /// Handler of bundle download progress, completion and failure.
    /// </summary>
    public delegate void BundleDownloadEventHandler(BundleDownloadEventArgs args);
}
