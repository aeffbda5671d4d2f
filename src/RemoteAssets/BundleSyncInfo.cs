/*
 * Edits the bundle records held by a BundlesInfoFileManager. Edits stay in memory until Save
 * writes them to disk.
 */
namespace RemoteAssets
{
    public class BundleSyncInfo
    {
        readonly BundlesInfoFileManager _fileManager;

        public BundleSyncInfo()
        {
            _fileManager = new BundlesInfoFileManager(GetType());
        }

        public void UpdateInfo(BundleRecordData data)
        {
            // Matching entries are replaced in this array, and the whole array is then cached. A
            // record whose name matches nothing adds no entry.
            BundleRecordData[] allData = _fileManager.GetAllRecords();
            for (int i = 0; i < allData.Length; ++i)
            {
                if (allData[i].BundleName == data.BundleName)
                {
                    allData[i] = data;
                }
            }

            UpdateInfo(allData);
        }

        public void UpdateInfo(BundleRecordData[] data)
        {
            _fileManager.SerialiseRecords(data);
        }

        public void Save()
        {
            _fileManager.FlushDataToDisk();
        }

        public bool CheckAllBundlesSynced()
        {
            return false;
        }
    }
}
