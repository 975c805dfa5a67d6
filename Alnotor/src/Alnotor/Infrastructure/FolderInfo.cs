using System;
using System.IO;

namespace Alnotor.Infrastructure
{
    /// <summary>
    /// Folders of the platform: everything lies under CommonApplicationData/Alnotor.
    /// </summary>
    public static class FolderInfo
    {
        /// <summary>
        /// Whose log a file is: the exchange utilities' ones lie under Logs/Exchange.
        /// </summary>
        public enum LevelType { Exchange }

        /// <summary>
        /// The program that writes a log.
        /// </summary>
        public enum LogFunction { Desktop }

        public static string PlatformDataDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor"); }
        }

        public static string GetPlatformDataServiceDir()
        {
            return Path.Combine(PlatformDataDir, "DataService");
        }

        /// <summary>
        /// Logs/level[/instanceId]/function[_yyyyMMdd].log under the platform's data folder.
        /// </summary>
        public static string GetLogFilePath(LevelType level, LogFunction function, string instanceId, DateTime? day)
        {
            string folder = Path.Combine(PlatformDataDir, "Logs", level.ToString(), instanceId ?? "");
            string name = function + (day.HasValue ? day.Value.ToString("_yyyyMMdd") : "") + ".log";
            return Path.Combine(folder, name);
        }
    }
}
