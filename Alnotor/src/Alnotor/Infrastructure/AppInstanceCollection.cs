using System;
using System.Collections.ObjectModel;

namespace Alnotor.Infrastructure
{
    /// <summary>
    /// Installed databases.
    /// </summary>
    public class AppInstanceCollection : Collection<AppInstance>
    {
        /// <summary>
        /// The database with this id (ids compare without case), or null.
        /// </summary>
        public AppInstance FindById(string id)
        {
            foreach (AppInstance instance in this)
                if (string.Equals(instance.Id, id, StringComparison.OrdinalIgnoreCase))
                    return instance;
            return null;
        }
    }
}
