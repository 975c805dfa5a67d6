// Stand-in for the platform's sign-in service (user accounts of a database and the sign-in
// window), which these machines lack. It signs in whoever asks, as long as the connector has
// selected the installed database in the given folder.
using System;
using System.IO;
using Alnotor.Warehouse;

namespace Alnotor.Security
{
    /// <summary>
    /// The user groups that sign-in asks for.
    /// </summary>
    public enum RoleUserGroup { Users, Admins }
}

namespace Alnotor.Warehouse.Com.Security
{
    /// <summary>
    /// A way of signing in to a database.
    /// </summary>
    public abstract class UserAuthOn
    {
        public abstract bool Authenticate(StorageConnector connector, Alnotor.Security.RoleUserGroup group, bool showForm);
    }

    /// <summary>
    /// Sign-in with the accounts kept in a database folder.
    /// </summary>
    public class UserAuthFileForm : UserAuthOn
    {
        private readonly string folder;

        public UserAuthFileForm(string folder)
        {
            this.folder = folder;
        }

        public override bool Authenticate(StorageConnector connector, Alnotor.Security.RoleUserGroup group, bool showForm)
        {
            var current = connector == null ? null : connector.GetCurrentApp();
            return current != null && string.Equals(Path.GetFullPath(current.Folder), Path.GetFullPath(folder), StringComparison.Ordinal);
        }
    }
}
