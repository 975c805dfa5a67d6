using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Alnotor.Common;
using Alnotor.Infrastructure;
using Alnotor.Licensing;
using Alnotor.Warehouse;

namespace Alnotor.ZalvaVik
{
    /// <summary>
    /// How the terminal is reached: over MTP or through the adb program.
    /// </summary>
    public enum AndroidExchangeMode { ADB, MTP }

    /// <summary>
    /// Local: the exchange folder alone; AppsManager: an installed database as well.
    /// </summary>
    public enum AppInstanceMode { Local, AppsManager }

    public class ProgressInfo
    {
        public string Message { get; set; }
        public int Progress { get; set; }
        public bool IsError { get; set; }
    }

    public class WorkCompleteInfo
    {
        /// <summary>
        /// The operation: Synchronize, Upload, Download or GetTerminalId.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Null on success, the terminal id for GetTerminalId, or the exception.
        /// </summary>
        public object Result { get; set; }
    }

    public delegate void ProgressEventHandler(object sender, ProgressInfo e);

    public delegate void WorkCompletedEventHandler(object sender, WorkCompleteInfo e);

    /// <summary>
    /// The exchange finished, but some files could not be moved; the message names them.
    /// </summary>
    public class SyncWarning : Exception
    {
        public SyncWarning(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Exchanges files between a PC folder and the connected terminal: upload sends the files
    /// of the PC folder to the terminal's In folder, download brings the documents of the
    /// terminal's Out folder into the PC folder's Out subfolder.
    /// </summary>
    public class Synchronizer
    {
        private const string TerminalInFolder = "In";
        private const string TerminalOutFolder = "Out";

        private readonly object sync = new object();
        private string pcFolder;

        public string DefaultFolder { get; set; }

        /// <summary>
        /// Terminal id -> the PC folder of that terminal.
        /// </summary>
        public Hashtable TerminalFolders { get; private set; } = new Hashtable();

        public bool SustainArchive { get; set; }
        public bool NotDeleteDocs { get; set; }

        /// <summary>
        /// An XPath: when set, a document leaves the terminal only where it holds; a broken one, where it can't be read, leaves as without it.
        /// </summary>
        public string DocDeletingCondition { get; set; }

        public AndroidExchangeMode AndroidExchangeMode { get; set; }
        public AppInstanceMode ExchangeMode { get; set; }
        public AppInstance AppInstance { get; set; }
        public StorageConnector StorageConnector { get; set; }
        public string UploadArchiveFolder { get; set; }
        public string DownloadArchiveFolder { get; set; }

        /// <summary>
        /// BrokenFiles in the PC folder of the last exchange (the default folder before one).
        /// </summary>
        public string BrokenFilesFolderPath
        {
            get { return Path.Combine(pcFolder ?? DefaultFolder ?? "", "BrokenFiles"); }
        }

        public bool IsBusy { get; private set; }
        public bool IsDownloading { get; private set; }

        public event ProgressEventHandler ProgressChanged;
        public event WorkCompletedEventHandler WorkCompleted;
        public event ProgressEventHandler ShowMessageBox;
        public event EventHandler<string> DownloadStarted;
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        public void SetTerminalFolders(Hashtable folders)
        {
            TerminalFolders = folders == null ? new Hashtable() : new Hashtable(folders);
        }

        /// <summary>
        /// Download, then upload, on the caller's thread; failures are thrown.
        /// </summary>
        public void Synchronize()
        {
            Start();
            try
            {
                Run("Synchronize");
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void BeginSynchronize()
        {
            Begin("Synchronize");
        }

        public void BeginUpload()
        {
            Begin("Upload");
        }

        public void BeginDownload()
        {
            Begin("Download");
        }

        /// <summary>
        /// Reads the connected terminal's id; WorkCompleted brings it as the result.
        /// </summary>
        public void BeginGetTerminalId()
        {
            Begin("GetTerminalId");
        }

        /// <summary>
        /// Whether adb has a device attached.
        /// </summary>
        public bool IsAdbAvailaible()
        {
            return AdbTerminal.DeviceAttached();
        }

        /// <summary>
        /// Signs in to the database; false when there is none.
        /// </summary>
        public bool DoAuthentification(AppInstance appInstance)
        {
            if (appInstance == null)
                return false;
            if (StorageConnector == null)
                StorageConnector = new StorageConnector(false);
            if (StorageConnector.CurrentAppId != appInstance.Id)
                StorageConnector.SelectCurrentApp(appInstance.Id);
            var authenticator = new Alnotor.Warehouse.Com.Security.UserAuthFileForm(appInstance.Folder);
            return authenticator.Authenticate(StorageConnector, Alnotor.Security.RoleUserGroup.Users, true);
        }

        /// <summary>
        /// Moves a file (a path or a file URI) into BrokenFilesFolderPath, replacing an older one
        /// there; failures are only logged.
        /// </summary>
        public void SafeMoveToBrokenFilesFolder(string file)
        {
            try
            {
                string path = file.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(file).LocalPath : file;
                Directory.CreateDirectory(BrokenFilesFolderPath);
                string target = Path.Combine(BrokenFilesFolderPath, Path.GetFileName(path));
                if (File.Exists(target))
                    File.Delete(target);
                File.Move(path, target);
            }
            catch (Exception e)
            {
                Log.Write("Не удалось перенести файл " + file + " в папку " + BrokenFilesFolderPath, e);
            }
        }

        private void Start()
        {
            lock (sync)
            {
                if (IsBusy)
                    throw new InvalidOperationException("Обмен уже выполняется");
                IsBusy = true;
            }
        }

        private void Begin(string operation)
        {
            Start();
            var thread = new Thread(() =>
            {
                object result = null;
                try
                {
                    result = Run(operation);
                }
                catch (Exception e)
                {
                    Log.Write(e, Log.LogType.Debug);
                    result = e;
                }
                finally
                {
                    IsBusy = false;
                }
                WorkCompleted?.Invoke(this, new WorkCompleteInfo { Description = operation, Result = result });
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Finds the terminal, reads its id and checks its licence before any file moves.
        /// </summary>
        private object Run(string operation)
        {
            Report("Поиск терминала...", 0, false);
            using (Terminal terminal = Terminal.Find(AndroidExchangeMode, AppInstance))
            {
                if (terminal == null)
                    throw new IOException("Терминал не подключен. Подключите терминал и повторите обмен.");
                string id = terminal.Id;
                if (operation == "GetTerminalId")
                    return id;

                TerminalLicense.Check(id);
                Exchange(operation, terminal);
                return null;
            }
        }

        /// <summary>
        /// The exchange itself, once the terminal's licence is checked.
        /// </summary>
        internal void Exchange(string operation, Terminal terminal)
        {
            string id = terminal.Id;
            pcFolder = TerminalFolders.ContainsKey(id) ? (string)TerminalFolders[id] : DefaultFolder;
            if (string.IsNullOrEmpty(pcFolder))
                throw new InvalidOperationException("Не задана папка обмена для терминала " + id + ". Укажите её в параметрах обмена.");

            var skipped = new List<string>();
            string stamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            if (operation != "Upload")
                Download(terminal, stamp, skipped);
            if (operation != "Download")
                Upload(terminal, stamp, skipped);

            if (skipped.Count > 0)
            {
                string message = "Не удалось перенести файлы: " + string.Join(", ", skipped);
                ShowMessageBox?.Invoke(this, new ProgressInfo { Message = message, Progress = 100, IsError = false });
                throw new SyncWarning(message);
            }
            Report("Обмен с терминалом " + id + " завершён.", 100, false);
        }

        private void Upload(Terminal terminal, string stamp, List<string> skipped)
        {
            string[] files = Directory.Exists(pcFolder) ? Directory.GetFiles(pcFolder) : new string[0];
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileName(files[i]);
                Report("На терминал: " + name, (i + 1) * 100 / files.Length, false);
                try
                {
                    terminal.Put(files[i], TerminalInFolder);
                    if (SustainArchive)
                        Archive(files[i], UploadArchiveFolder, stamp);
                }
                catch (Exception e)
                {
                    Skip(name, e, skipped);
                }
            }
        }

        private void Download(Terminal terminal, string stamp, List<string> skipped)
        {
            IsDownloading = true;
            try
            {
                string outFolder = Path.Combine(pcFolder, "Out");
                Directory.CreateDirectory(outFolder);
                string[] names = terminal.GetFiles(TerminalOutFolder);
                for (int i = 0; i < names.Length; i++)
                {
                    string target = Path.Combine(outFolder, names[i]);
                    Report("С терминала: " + names[i], (i + 1) * 100 / names.Length, false);
                    try
                    {
                        string source = terminal.Fetch(TerminalOutFolder, names[i]);
                        try
                        {
                            Copy(source, target);
                        }
                        finally
                        {
                            terminal.Release(source);
                        }
                        if (SustainArchive)
                            Archive(target, DownloadArchiveFolder, stamp);
                    }
                    catch (Exception e)
                    {
                        Skip(names[i], e, skipped);
                        continue;
                    }

                    XmlDocument document = null;
                    XmlException broken = null;
                    if (Path.GetExtension(target).Equals(".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            document = new XmlDocument();
                            document.Load(target);
                        }
                        catch (XmlException e)
                        {
                            broken = e;
                        }
                    }

                    bool delete = !NotDeleteDocs;
                    if (delete && !string.IsNullOrEmpty(DocDeletingCondition))
                        delete = broken != null || document != null && document.SelectSingleNode(DocDeletingCondition) != null;
                    if (delete)
                        terminal.Delete(TerminalOutFolder, names[i]);
                    if (broken != null)
                        throw broken;
                }
            }
            finally
            {
                IsDownloading = false;
            }
        }

        /// <summary>
        /// Copies a file through WebClient, which reports the copy's progress.
        /// </summary>
        private void Copy(string source, string target)
        {
            using (var client = new WebClient())
            using (var done = new ManualResetEvent(false))
            {
                Exception error = null;
                client.DownloadProgressChanged += (s, e) => DownloadProgressChanged?.Invoke(this, e);
                client.DownloadFileCompleted += (s, e) =>
                {
                    error = e.Error;
                    done.Set();
                };
                DownloadStarted?.Invoke(this, source);
                client.DownloadFileAsync(new Uri(Path.GetFullPath(source)), target);
                // On the window's thread the client's events come through its message loop.
                bool onWindowThread = SynchronizationContext.Current is WindowsFormsSynchronizationContext;
                while (!done.WaitOne(onWindowThread ? 10 : 1000))
                    if (onWindowThread)
                        Application.DoEvents();
                if (error != null)
                    throw error;
            }
        }

        private static void Archive(string file, string archiveFolder, string stamp)
        {
            string folder = Path.Combine(archiveFolder, stamp);
            Directory.CreateDirectory(folder);
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        }

        private void Skip(string name, Exception e, List<string> skipped)
        {
            Log.Write("Файл " + name + " не перенесён", e);
            skipped.Add(name);
            Report("Файл " + name + " не перенесён: " + e.Message, 0, true);
        }

        private void Report(string message, int progress, bool isError)
        {
            ProgressChanged?.Invoke(this, new ProgressInfo { Message = message, Progress = progress, IsError = isError });
        }
    }
}
