/*
 * Reads a database folder's description XML once, in the constructor, and keeps it in memory; the
 * identity properties, GetAppDescription and GetSettings all answer from that loaded element
 * rather than rereading the file. AppInstanceFolders derives paths inside the same folder, and
 * AppInstanceSettings adds a lookup with a fallback value.
 */
using System.IO;
using System.Xml.Linq;

namespace Alnotor.Infrastructure
{
    /// <summary>
    /// An installed database: its folder and the description file in it, e.g.
    /// &lt;AppInstance Id="..." Name="..." AppId="..." AppName="..." AppVersion="..."&gt;
    /// &lt;Setting Key="ExchangeType"&gt;OneC&lt;/Setting&gt;&lt;/AppInstance&gt;
    /// </summary>
    public class AppInstance
    {
        public const string DescriptionFileName = "AppInstance.xml";

        private readonly XElement description;

        public AppInstance(string folder)
        {
            Folder = folder;
            // A missing or malformed file throws here, so an AppInstance never exists without its
            // description.
            description = XElement.Load(Path.Combine(folder, DescriptionFileName));
            Folders = new AppInstanceFolders(folder);
        }

        /// <summary>
        /// An absent attribute converts to null rather than throwing.
        /// </summary>
        public string Id { get { return (string)description.Attribute("Id"); } }
        public string Name { get { return (string)description.Attribute("Name"); } }
        public string AppId { get { return (string)description.Attribute("AppId"); } }
        public string Folder { get; }
        public AppInstanceFolders Folders { get; }

        public AppDescription GetAppDescription()
        {
            // When OnlineCallsSupported is absent it counts as true; a present value that isn't a
            // valid XML boolean throws FormatException.
            return new AppDescription
            {
                AppId = AppId,
                AppName = (string)description.Attribute("AppName"),
                AppVersion = (string)description.Attribute("AppVersion"),
                OnlineCallsSupported = (bool?)description.Attribute("OnlineCallsSupported") ?? true,
                AppVersionsLink = (string)description.Attribute("AppVersionsLink")
            };
        }

        /// <summary>
        /// The Setting elements of the description, read anew on each call.
        /// </summary>
        public AppInstanceSettings GetSettings()
        {
            var settings = new AppInstanceSettings();
            // A later Setting with the same Key overwrites an earlier one, and a Setting without
            // Key gives a null key, which the dictionary indexer rejects with
            // ArgumentNullException.
            foreach (XElement setting in description.Elements("Setting"))
                settings[(string)setting.Attribute("Key")] = setting.Value;
            return settings;
        }
    }

    /// <summary>
    /// The product that a database holds.
    /// </summary>
    public class AppDescription
    {
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public bool OnlineCallsSupported { get; set; }
        public string AppVersionsLink { get; set; }
    }

    /// <summary>
    /// Settings of a database by key.
    /// </summary>
    public class AppInstanceSettings : System.Collections.Generic.Dictionary<string, object>
    {
        public object TryGetValue(string key, object defaultValue)
        {
            object value;
            // Any stored value, even null, wins over defaultValue; the default is returned only
            // when the key is absent.
            return TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// Folders inside a database's folder.
    /// </summary>
    public class AppInstanceFolders
    {
        private readonly string folder;

        public AppInstanceFolders(string folder)
        {
            this.folder = folder;
        }

        public string DataServicePath { get { return Path.Combine(folder, "DataService"); } }

        public string GetMainLogFilePath(FolderInfo.LogFunction function)
        {
            // For the Desktop function this gives <folder>/Logs/Desktop.log.
            return Path.Combine(folder, "Logs", function + ".log");
        }
    }
}
