/*
 * Keeps bundle records in a JSON file under Assets/Resources/Configuration. Writes go to disk
 * through file IO, and reads load the same file back as a TextAsset through Resources.Load.
 * Building an instance creates an empty info file when none exists. SerialiseRecords only caches
 * records in memory: GetAllRecords returns that cache once it is set, and FlushDataToDisk writes
 * it out. The static GetAllRecordsRuntime reads only the list of bundle names.
 */
using System;
using System.IO;
using UnityEngine;

namespace RemoteAssets
{
    /// <summary>
    /// Class for work with file
    /// </summary>
    public class BundlesInfoFileManager
    {
        const string CONFIGURATION_FILE_PATH = "Assets/Resources/Configuration";
        const string BUNDLES_INFO_FILE = "Configuration/bundles_info";
        const string BUNDLE_NAMES = "Configuration/bundle_names";
        const string BUNDLES_INFO_FILE_PATH_TEMPLATE = "{0}/{1}";
        const string BUNDLES_INFO_FILE_NAME = "bundles_info.json";
        const string BUNDLE_NAMES_FILE_NAME = "bundle_names.json";

        BundleRecordsArray _cachedData;

        BundlesInfoFileManager() { }

        public BundlesInfoFileManager(System.Type caller)
        {
            CreateInfoFileIfNeeded();
            SaveExactBundleNames();
        }

        void CreateInfoFileIfNeeded(string data = null)
        {
            if (!File.Exists(GetBundlesInfoFilePath()))
            {
                // Creates any missing parent folders and does nothing if the folder exists.
                // CreateFileWithData then leaves a zero-length file.
                Directory.CreateDirectory(CONFIGURATION_FILE_PATH);
                CreateFileWithData();
            }
        }

        public BundleRecordData[] GetAllRecords()
        {
            if (_cachedData == null)
            {
                // Resources.Load takes a path relative to a Resources folder and without the
                // extension, so this names the bundles_info.json file written by this class.
                TextAsset text = Resources.Load<TextAsset>(BUNDLES_INFO_FILE);
                BundleRecordsArray array = JsonUtility.FromJson<BundleRecordsArray>(text.text);
                // The parsed result is not kept in _cachedData, so each call before
                // SerialiseRecords loads the file again and returns a fresh array.
                return array.Records;
            }
            else
            {
                return _cachedData.Records;
            }
        }

        // Return an array with only bundle names - for Runtime usage
        public static string[] GetAllRecordsRuntime()
        {
            TextAsset text = Resources.Load<TextAsset>(BUNDLE_NAMES);
            BundleNamesArray array = JsonUtility.FromJson<BundleNamesArray>(text.text);
            return array.BundleNames;
        }

        public void SerialiseRecords(BundleRecordData[] records)
        {
            _cachedData = new BundleRecordsArray();
            _cachedData.Records = records;
        }

        /// <summary>
        /// Before SerialiseRecords there is nothing new to write, and the file keeps its records.
        /// </summary>
        public void FlushDataToDisk()
        {
            if (_cachedData == null)
            {
                return;
            }
            CreateFileWithData(JsonUtility.ToJson(_cachedData));
        }

        void CreateFileWithData(string data = null)
        {
            // FileMode.Create creates the file or truncates it to zero length. With null or empty
            // data the file stays empty, and otherwise WriteAllText fills it.
            var fileStream = new FileStream(GetBundlesInfoFilePath(), FileMode.Create);
            fileStream.Close();

            if (!string.IsNullOrEmpty(data))
            {
                File.WriteAllText(this.GetBundlesInfoFilePath(), data);
            }
        }

        void SaveExactBundleNames()
        {
        }

        private string GetBundlesInfoFilePath()
        {
            // Yields "Assets/Resources/Configuration/bundles_info.json".
            return string.Format(BUNDLES_INFO_FILE_PATH_TEMPLATE, CONFIGURATION_FILE_PATH, BUNDLES_INFO_FILE_NAME);
        }

        private string GetBundleNamesFilePath()
        {
            return string.Format(BUNDLES_INFO_FILE_PATH_TEMPLATE, CONFIGURATION_FILE_PATH, BUNDLE_NAMES_FILE_NAME);
        }
    }
}
