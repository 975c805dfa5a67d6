using System;
using System.IO;

namespace Alnotor.Infrastructure
{
    /// <summary>
    /// Finds the installed databases: each is a folder under the platform's data folder that
    /// holds its description file (AppInstance.xml).
    /// </summary>
    public class AppsManager
    {
        /// <summary>
        /// The installed databases; with skipInvalid a folder whose description can't be read is
        /// left out, else its error is thrown.
        /// </summary>
        public AppInstanceCollection GetAppInstances(bool skipInvalid)
        {
            var result = new AppInstanceCollection();
            if (!Directory.Exists(FolderInfo.PlatformDataDir))
                return result;

            foreach (string folder in Directory.GetDirectories(FolderInfo.PlatformDataDir))
            {
                if (!File.Exists(Path.Combine(folder, AppInstance.DescriptionFileName)))
                    continue;
                try
                {
                    result.Add(new AppInstance(folder));
                }
                catch (Exception)
                {
                    if (!skipInvalid)
                        throw;
                }
            }
            return result;
        }
    }
}
