// Stand-in for the terminal connected over MTP (an Android device), which these machines lack.
// The terminal is the folder named by the environment variable ALNOTOR_TERMINAL: it is
// connected while that folder exists, its device id is the folder's name, and its exchange
// folders (In, Out) are that folder's subfolders.
using System;
using System.IO;
using System.Linq;
using Alnotor.Infrastructure;

namespace Alnotor.Warehouse
{
    public class AndroidDevice : IDisposable
    {
        private bool connected;

        public AndroidDevice(AppInstance appInstance)
        {
            AppInstance = appInstance;
        }

        /// <summary>
        /// The database whose documents the terminal exchanges.
        /// </summary>
        public AppInstance AppInstance { get; }

        private static string Root
        {
            get { return Environment.GetEnvironmentVariable("ALNOTOR_TERMINAL"); }
        }

        public bool Connected
        {
            get { return connected && Directory.Exists(Root); }
        }

        public string DeviceId
        {
            get { return Connected ? Path.GetFileName(Path.GetFullPath(Root).TrimEnd(Path.DirectorySeparatorChar)) : null; }
        }

        public void Connect()
        {
            connected = !string.IsNullOrEmpty(Root) && Directory.Exists(Root);
        }

        public void Disconnect()
        {
            connected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// Names of the files in an exchange folder of the terminal (none when it has no such folder).
        /// </summary>
        public string[] GetFiles(string folder)
        {
            string path = DevicePath(folder, "");
            return Directory.Exists(path) ? Directory.GetFiles(path).Select(Path.GetFileName).ToArray() : new string[0];
        }

        /// <summary>
        /// A file of the terminal as a local path that can be read.
        /// </summary>
        public string GetFile(string folder, string name)
        {
            return DevicePath(folder, name);
        }

        public void PutFile(string localPath, string folder)
        {
            Directory.CreateDirectory(DevicePath(folder, ""));
            File.Copy(localPath, DevicePath(folder, Path.GetFileName(localPath)), true);
        }

        public void DeleteFile(string folder, string name)
        {
            File.Delete(DevicePath(folder, name));
        }

        private string DevicePath(string folder, string name)
        {
            if (!Connected)
                throw new IOException("Терминал не подключен");
            return Path.Combine(Root, folder, name);
        }
    }
}
