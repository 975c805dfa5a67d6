using System.IO;
using Alnotor.Infrastructure;

namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// The exchange utility's own folders, under the platform's data folder.
    /// </summary>
    public static class SyncFolders
    {
        /// <summary>
        /// Each path is rebuilt from FolderInfo.PlatformDataDir on every read.
        /// </summary>
        public static string DataFolder { get { return Path.Combine(FolderInfo.PlatformDataDir, "Synchronizer"); } }
        public static string MainLogFolder { get { return Path.Combine(DataFolder, "Logs"); } }
        public static string UploadArchiveFolder { get { return Path.Combine(DataFolder, "Archive", "Upload"); } }
        public static string DownloadArchiveFolder { get { return Path.Combine(DataFolder, "Archive", "Download"); } }
        public static string UploadConvertFolder { get { return Path.Combine(DataFolder, "Convert", "Upload"); } }
        public static string DownloadConvertFolder { get { return Path.Combine(DataFolder, "Convert", "Download"); } }
        public static string LicenseAppFolder { get { return Path.Combine(DataFolder, "Licenses"); } }

        /// <summary>
        /// Safe to repeat: CreateDirectory does nothing for an existing folder and creates missing
        /// parents.
        /// </summary>
        public static void InitFolders()
        {
            foreach (string folder in new[] { DataFolder, MainLogFolder, UploadArchiveFolder, DownloadArchiveFolder, UploadConvertFolder, DownloadConvertFolder, LicenseAppFolder })
                Directory.CreateDirectory(folder);
        }
    }
}
