using System;
using System.Collections.Generic;
using System.Reflection;
using Alnotor.Infrastructure;

namespace Alnotor.Warehouse
{
    /// <summary>
    /// Connection of a program to one installed database (the current app).
    /// </summary>
    public class StorageConnector
    {
        private readonly bool checkSelection;

        /// <summary>
        /// Assemblies of add-ins whose types the storage may hold.
        /// </summary>
        public static List<Assembly> ExtensionAssemblies { get; } = new List<Assembly>();

        public StorageConnector() : this(true)
        {
        }

        /// <summary>
        /// checkSelection: SelectCurrentApp refuses an id that no installed database has;
        /// without it the id is taken as given and GetCurrentApp answers null for it.
        /// </summary>
        public StorageConnector(bool checkSelection)
        {
            this.checkSelection = checkSelection;
        }

        public string CurrentAppId { get; private set; }

        public void SelectCurrentApp(string appInstanceId)
        {
            if (checkSelection && new AppsManager().GetAppInstances(true).FindById(appInstanceId) == null)
                throw new ArgumentException("База данных не найдена: " + appInstanceId, nameof(appInstanceId));
            CurrentAppId = appInstanceId;
        }

        /// <summary>
        /// The installed database with CurrentAppId, or null.
        /// </summary>
        public AppInstance GetCurrentApp()
        {
            if (string.IsNullOrEmpty(CurrentAppId))
                return null;
            return new AppsManager().GetAppInstances(true).FindById(CurrentAppId);
        }

        public void Logout()
        {
            CurrentAppId = null;
        }
    }

    /// <summary>
    /// What the storage's serializer knows of add-in types.
    /// </summary>
    public static class SerializationContext
    {
        /// <summary>
        /// Namespaces tried in turn when a stored type name is read.
        /// </summary>
        public static List<string> TryOutNamespaces { get; } = new List<string>();
    }
}
