using System;
using System.IO;
using System.Xml.Linq;
using Alnotor.Common;

namespace Alnotor.Infrastructure
{
    /// <summary>
    /// Settings of a database's data service, from DataService.config in its data service folder
    /// (&lt;DataService LogLevel="Debug" /&gt;); what it leaves out comes from the platform's
    /// file for the product (platform data service folder/&lt;appId&gt;.config), then Info.
    /// </summary>
    public class AppInstanceDataServiceConfig
    {
        public AppInstanceDataServiceConfig(string appId, string dataServicePath, string platformDataServiceDir)
        {
            string level = ReadLogLevel(Path.Combine(dataServicePath, "DataService.config"))
                ?? ReadLogLevel(Path.Combine(platformDataServiceDir, appId + ".config"));
            Log.LogType parsed;
            Config = new DataServiceConfig { LogLevel = Enum.TryParse(level, true, out parsed) ? parsed : Log.LogType.Info };
        }

        public DataServiceConfig Config { get; }

        private static string ReadLogLevel(string file)
        {
            return File.Exists(file) ? (string)XElement.Load(file).Attribute("LogLevel") : null;
        }

        public class DataServiceConfig
        {
            public Log.LogType LogLevel { get; set; }
        }
    }
}
