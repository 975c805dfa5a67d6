/*
 * Main window of a desktop utility that drives one Synchronizer object, which moves data between
 * PC exchange folders and handheld terminals. Main shows an already running window with the same
 * title or runs a new form. The constructor sets up the log and folders, copies settings from a
 * per-user config file into the Synchronizer, and subscribes to its events. Work starts from the
 * toolbar, from a 2-second timer that checks for a terminal on a pool thread, or from watchers on
 * "update.txt". The Synchronizer reports from other threads, and each handler passes the report to
 * the UI thread with Invoke.
 */
using Alnotor;
using Alnotor.Common;
using Alnotor.Infrastructure;
using Alnotor.Licensing;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Special.Configuration;
using System.Devices;
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Alnotor.Warehouse;

namespace Alnotor.ZalvaVik
{
	/// <summary>
	/// Holds the single Synchronizer, the file watchers and the state flags that the timer, the
	/// watchers and the menu handlers share.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// Returns the handle of a top-level window whose title matches, or 0 when there is none;
		/// Main uses this to detect a running instance.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int FindWindow(string lpClassName, string lpWindowName);

		/// <summary>
		/// Main calls this with SW_SHOW to show the window of the instance already running.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool ShowWindow(int hWnd, int nCmdShow);

		/// <summary>
		/// Last download percent written to the log box. The value -1 means nothing has been
		/// written yet, so a first report of 0% still prints; DownloadStarted resets it.
		/// </summary>
		private int lastPercent = -1;
		/// <summary>
		/// One watcher for each existing exchange folder; ListenToFiles disposes and rebuilds the
		/// whole list.
		/// </summary>
		List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
		private bool firstStart = true;

		private ToolBar toolBar;
		private ToolBarButton syncButton;
		private MainMenu mainMenu;
		private MenuItem menuItem1;
		private MenuItem exitItem;
		private ToolBarButton uploadButton;
		private ToolBarButton downloadButton;
		private ProgressBar progressBar;
		private MenuItem codeMenuItem;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label resultLabel;
		private System.Windows.Forms.PictureBox resultPictureBox;
		private ImageList imageList;
		private ImageList imageList1;

		/// <summary>
		/// True once a download progress line is in the log box, so later reports overwrite that
		/// line instead of adding new ones.
		/// </summary>
		bool downloadingMessageShown = false;
		private NotifyIcon notifyIcon;
		private ContextMenu trayMenu;
		private MenuItem menuItem2;
		private MenuItem menuItem3;
		private MenuItem menuItem4;
		/// <summary>
		/// Stays null when the config file could not be copied into the data folder; SaveOptions
		/// then does nothing.
		/// </summary>
		private Special.Configuration.ConfigurationFile cf = null;
		private MenuItem exchangeParamsItem;
		private RichTextBox richTextBox;
		private MenuItem menuItem5;
		private MenuItem menuItem6;
		private MenuItem menuItem7;
		private MenuItem menuItem8;
		private MenuItem menuItem9;
		private MenuItem menuItem10;
		/// <summary>
		/// Makes the first timer check try a synchronization without testing for a connected
		/// terminal.
		/// </summary>
		private bool first = true;
		private System.Windows.Forms.Timer timer1;
		private MenuItem autorunMenuItem;
		private IContainer components;

		/// <summary>
		/// Main assigns this before it creates the form; the constructor searches it, so it must
		/// not be null by then.
		/// </summary>
		public static string[] StartupArgumens { get; set; }

		public MainForm()
		{
			InitializeComponent();

			// The autorun entry written by autorunMenuItem_Click passes this switch.
			if (Array.IndexOf(StartupArgumens, "/minimized") != -1)
				this.WindowState = FormWindowState.Minimized;
			// Any non-empty value for this key hides the whole Help menu, including the About
			// item.
			var noHelp = LR.Get("Synchronizer\\nohelp");
			if (noHelp != null && noHelp != "")
			{
				menuItem9.Visible = false;
			}
			errorImage = LoadImageFromResource("ErrorCircle.png");
			okImage = LoadImageFromResource("OKShield.png");
			HideInfoPanel();
			InitLog();
			SyncFolders.InitFolders();

			// The Synchronizer must exist before LoadOptions runs, because LoadOptions writes its
			// settings straight into it.
			synchronizer = new Synchronizer();
			LoadOptions();
			synchronizer.UploadArchiveFolder = SyncFolders.UploadArchiveFolder;
			synchronizer.DownloadArchiveFolder = SyncFolders.DownloadArchiveFolder;

			// These events come from the Synchronizer's worker threads; each handler below checks
			// the form is alive and passes the call to the UI thread.
			synchronizer.ProgressChanged += synchronizer_ProgressChanged;
			synchronizer.WorkCompleted += synchronizer_WorkCompleted;
			synchronizer.ShowMessageBox += Synchronizer_ShowMessageBox;
			synchronizer.DownloadStarted += Synchronizer_DownloadStarted;
			synchronizer.DownloadProgressChanged += Synchronizer_DownloadProgressChanged;

			// Sets the check mark from the current registry state.
			autorunMenuItem_IfChecked();
		}

		/// <summary>
		/// A new download starts a new progress line rather than overwriting the previous
		/// download's line.
		/// </summary>
		private void Synchronizer_DownloadStarted(object sender, string e)
		{
			downloadingMessageShown = false;
			lastPercent = -1;
		}

		private void Synchronizer_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			if (IsDisposed || Disposing)
				return;

			try
			{
				// Invoke blocks this thread until the UI thread has updated the text. Any
				// exception from the call is swallowed, for example when the window closes between
				// the check and the Invoke.
				Invoke(new Action(() => ShowDownloadingProgress(e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive)));
			}
			catch { }
		}

		private void Synchronizer_ShowMessageBox(object sender, ProgressInfo e)
		{
			if (IsDisposed || Disposing)
				return;

			try
			{
				// Shown modally on the UI thread, owned by the form and titled with the form
				// caption: a Stop icon for errors, a warning icon otherwise.
				Invoke(new Action(() => MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, e.IsError ? MessageBoxIcon.Stop : MessageBoxIcon.Warning)));
			}
			catch { }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Timer ticks are ignored until this flag is set, even though the timer is already
			// enabled by InitializeComponent.
			enableAutoExchange = true;
		}


		private void LoadOptions()
		{
			// Uses a per-user copy named after the executable; for example "Sync.exe" gives
			// DataFolder\Sync.exe.config. When the copy is missing, the config installed next to
			// the executable is copied in. If that copy fails, the method returns with cf null, no
			// settings loaded and no watchers.
			string configPath = Path.Combine(SyncFolders.DataFolder, Path.GetFileName(Application.ExecutablePath) + ".config");
			if (!File.Exists(configPath))
			{
				string installedConfig = Application.ExecutablePath + ".config";
				try
				{
					if (File.Exists(installedConfig))
						File.Copy(installedConfig, configPath);
				}
				catch
				{
					MessageBox.Show("Не найден файл конфигурации по пути " + configPath +
						". Корректная работа утилиты невозможна.");
					return;
				}
			}

			cf = new Special.Configuration.ConfigurationFile(configPath);

			synchronizer.DefaultFolder = cf.AppSettings["exchangefolder"];
			synchronizer.ExchangeMode = AppInstanceMode.Local;

			//подключение к APPM
			if (cf.AppSettings["ExchangeMode"] == "2")
			{
				// ExchangeMode "2" selects the apps-manager connection, but the mode switches only
				// when the stored instance id is found. If authentication then fails, the instance
				// and exchange folder are cleared; no watcher is made for that folder and
				// EnableSyncButtonIfNotBusy will not enable the buttons. Exceptions are logged,
				// and the settings read so far are kept.
				try
				{
					var appInstanceId = cf.AppSettings["AppInstanceId"];
					if (!string.IsNullOrEmpty(appInstanceId))
					{
						var appsManager = new AppsManager();
						AppInstance appInstance = appsManager.GetAppInstances(true).FindById(appInstanceId);
						if (appInstance != null)
						{
							synchronizer.ExchangeMode = AppInstanceMode.AppsManager;
							synchronizer.StorageConnector = new StorageConnector(false);
							synchronizer.StorageConnector.SelectCurrentApp(appInstanceId);
							synchronizer.AppInstance = synchronizer.StorageConnector.GetCurrentApp();
						}
					}
					if (!synchronizer.DoAuthentification(synchronizer.AppInstance))
					{
						synchronizer.StorageConnector?.Logout();
						synchronizer.AppInstance = null;
						synchronizer.DefaultFolder = null;
					}
				}
				catch (Exception e)
				{
					Log.Write(e);
				}
			}

			// An absent or empty value means true. Otherwise Convert.ToBoolean accepts only "True"
			// or "False", ignoring case, and throws on anything else.
			string sustain = cf.AppSettings["sustainarchive"];
			if (sustain == null || sustain.Length == 0)
				synchronizer.SustainArchive = true;
			else
				synchronizer.SustainArchive = Convert.ToBoolean(sustain);

			// An absent or empty value means false.
			var notDeleteDocs = cf.AppSettings["notdeletedocs"];
			if (string.IsNullOrEmpty(notDeleteDocs))
				synchronizer.NotDeleteDocs = false;
			else
				synchronizer.NotDeleteDocs = Convert.ToBoolean(notDeleteDocs);

			var docDeletingCondition = cf.AppSettings["docdeletingcondition"];
			if (string.IsNullOrEmpty(docDeletingCondition))
				synchronizer.DocDeletingCondition = "";
			else
				synchronizer.DocDeletingCondition = docDeletingCondition;

			// SaveOptions stores the enum member name through ToString; an absent or empty value
			// means MTP.
			var androidExchangeMode = cf.AppSettings["androidexchangemode"];
			if (string.IsNullOrEmpty(androidExchangeMode))
				synchronizer.AndroidExchangeMode = AndroidExchangeMode.MTP;
			else {
				var mode = AndroidExchangeMode.MTP;
				Enum.TryParse(androidExchangeMode, out mode);
				synchronizer.AndroidExchangeMode = mode;
			}

			// Each "pda:" key becomes a terminal folder keyed by the rest of the name. For example
			// "pda:T1" = "C:\Ex\T1" gives TerminalFolders["T1"] = "C:\Ex\T1". Clearing first drops
			// entries removed from the file.
			synchronizer.TerminalFolders.Clear();
			foreach (string key in cf.AppSettings.Keys)
				if (key.StartsWith("pda:"))
					synchronizer.TerminalFolders[key.Substring("pda:".Length)] = cf.AppSettings[key];

			ListenToFiles();
		}

		/// <summary>
		/// Disposing the old watchers before clearing the list stops events from folders that are
		/// no longer configured. The default folder is watched, then every terminal folder.
		/// </summary>
		private void ListenToFiles()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				foreach (FileSystemWatcher watcher in watchers)
					watcher.Dispose();
				watchers.Clear();

				ListenToFiles(synchronizer.DefaultFolder);
				foreach (DictionaryEntry entry in synchronizer.TerminalFolders)
					ListenToFiles(entry.Value as string);
			}
			finally
			{
				Cursor = null;
			}
		}

		private void ListenToFiles(string folder)
		{
			// Also returns for a null folder, since Directory.Exists returns false for null.
			if (!Directory.Exists(folder))
				return;
			// Only a file named "update.txt" is watched, and only its Changed event is handled;
			// the event arrives on a thread-pool thread.
			FileSystemWatcher watcher = new FileSystemWatcher(folder, "update.txt");
			watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.CreationTime;
			watcher.Changed += fsw_Changed;
			watcher.EnableRaisingEvents = true;
			watchers.Add(watcher);
		}

		/// <summary>
		/// Runs on the watcher's thread. Changes are ignored when Terminal.DevicePresent is false
		/// or a download is running. Otherwise the delegate's BeginInvoke hands the work to
		/// OnFileChanged, so the sleeps there do not hold up this watcher.
		/// </summary>
		private void fsw_Changed(object sender, FileSystemEventArgs e)
		{
			if (!Terminal.DevicePresent)
				return;
			if (synchronizer.IsDownloading)
				return;
			new FileSystemEventHandler(OnFileChanged).BeginInvoke(sender, e, null, null);
		}

		/// <summary>
		/// Ticket counter that merges a burst of change events into one upload.
		/// </summary>
		int lastChange = 0;

		private void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			if (synchronizer.IsDownloading)
				return; //костыль чтобы не сработало срабатывание от изменения файла в процессе закачки

			// Example: three events within 1.5 s take tickets 1, 2 and 3. After the sleep only
			// ticket 3 still equals lastChange, so a single upload follows.
			int ticket = ++lastChange;
			System.Threading.Thread.Sleep(1500);

			if (ticket != lastChange)
				return;

			//Ждем, чтобы файл стал доступен
			for (int i = 0; i < 10; i++)
			{
				try
				{
					// Opening the file for read and write succeeds only once the writer has
					// released it. After ten failed tries, about 5 s, the change is dropped
					// without a message.
					using (FileStream fs = new FileStream(e.FullPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 8, FileOptions.RandomAccess))
					{
					}
					// Upload touches controls, so it runs on the UI thread; Invoke waits for it to
					// finish.
					this.Invoke(new ThreadStart(Upload));
					break;
				}
				catch
				{
					System.Threading.Thread.Sleep(500);
				}
			}
		}

		private void SaveOptions()
		{
			// Without a loaded config file there is nothing to write to.
			if (cf == null)
				return;

			cf.AppSettings["exchangefolder"] = synchronizer.DefaultFolder;
			cf.AppSettings["sustainarchive"] = synchronizer.SustainArchive.ToString();
			cf.AppSettings["notdeletedocs"] = synchronizer.NotDeleteDocs.ToString();
			cf.AppSettings["docdeletingcondition"] = synchronizer.DocDeletingCondition;
			// The instance id is written only in apps-manager mode with an instance. Otherwise
			// ExchangeMode is cleared and the old AppInstanceId entry stays in the file.
			if (synchronizer.AppInstance != null && synchronizer.ExchangeMode == AppInstanceMode.AppsManager)
			{
				cf.AppSettings["AppInstanceId"] = synchronizer.AppInstance.Id;
				cf.AppSettings["ExchangeMode"] = "2";
			}
			else
				cf.AppSettings["ExchangeMode"] = "";

			// The keys are copied into an ArrayList first, because removing entries while
			// enumerating the live key collection would break the enumeration.
			foreach (string key in new ArrayList(cf.AppSettings.Keys))
				if (key.StartsWith("pda:"))
					cf.AppSettings.Remove(key);
			foreach (DictionaryEntry de in synchronizer.TerminalFolders)
				cf.AppSettings["pda:" + (string)de.Key] = (string)de.Value;

			cf.AppSettings["androidexchangemode"] = synchronizer.AndroidExchangeMode.ToString();
			cf.SaveDocument();
			// Rebuilds the watchers, because the folders may have changed.
			ListenToFiles();
		}
		public ExchangeFormat CurrentFormat { get { return currentFormat; } set { currentFormat = value; } }

		Image okImage, errorImage;
		Synchronizer synchronizer;
		const int SW_SHOW = 5;
		ExchangeFormat currentFormat;

		private Image LoadImageFromResource(string fileName)
		{
			try
			{
				// The stream is left open, as Image.FromStream needs it for the image's whole
				// lifetime. The method returns null when the resource is missing or unreadable, so
				// an info-panel icon can be empty.
				var stream = GetType().Assembly.GetManifestResourceStream("Alnotor.ZalvaVik.Synchronizer.Images." + fileName);
				if (stream != null)
					return Image.FromStream(stream);
			}
			catch
			{
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			if (android != null)
			{
				// Disposed whatever the disposing flag, and set to null so the Android property
				// never hands out a disposed device.
				android.Dispose();
				android = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// For example "Sync.exe" gives "Sync"; that name is used for the log files and the autorun
		/// registry value.
		/// </summary>
		private static string ExecAppFileName { get { return Path.GetFileName(Application.ExecutablePath); } }
		private static string ExecAppName { get { return Path.GetFileNameWithoutExtension(ExecAppFileName); } }
		/// <summary>
		/// Creates the Alnotor folder under common application data. It then grants the World SID
		/// full control, inherited by the files and subfolders below it.
		/// </summary>
		private void GenerateBaseDataPath()
		{
			string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor");
			if (!System.IO.Directory.Exists(path))
				System.IO.Directory.CreateDirectory(path);
			DirectorySecurity ds = Directory.GetAccessControl(path);
			SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			ds.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));
			System.IO.Directory.SetAccessControl(path, ds);
		}

		private void InitLog()
		{
			// The main log goes to the sync log folder, and a second copy goes next to the
			// executable under the same name.
			Log.Initialize(Path.Combine(SyncFolders.MainLogFolder, ExecAppName + ".log"), false);
			Log.SecondFilePath = Path.Combine(Application.StartupPath, ExecAppName + ".log");
		}

		/// <summary>
		/// A single-instance check by window title. When a window with the localized title exists,
		/// it is shown and this process exits without creating a form.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			int hWnd = FindWindow(null, LR.Get("ZalvaVik: Терминальный обмен данными с ТСД"));
			if (hWnd != 0)
			{
				ShowWindow(hWnd, SW_SHOW);
			}
			else
			{
				AssemblyCommonPathResolver.Register();
				StartupArgumens = args;
				Application.EnableVisualStyles();
				Application.DoEvents();
				Application.Run(new MainForm());
			}
		}


		/// <summary>
		/// Writes only after InitLog has run in the form constructor; when the runtime is
		/// terminating, a stop message is added.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (Log.IsInitialized)
			{
				Log.Write("Неизвестная ошибка", e.ExceptionObject as Exception);
			}
			if (e.IsTerminating)
				Log.Write("Утилита RDP остановлена.");
		}

		/// <summary>
		/// Designer layout. timer1 is enabled here at 2000 ms, and its ticks are gated by
		/// enableAutoExchange. The upload and download buttons, the two folder items and the setup
		/// item start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			toolBar = new ToolBar();
			syncButton = new ToolBarButton();
			uploadButton = new ToolBarButton();
			downloadButton = new ToolBarButton();
			imageList1 = new ImageList(components);
			mainMenu = new MainMenu(components);
			menuItem1 = new MenuItem();
			menuItem4 = new MenuItem();
			codeMenuItem = new MenuItem();
			autorunMenuItem = new MenuItem();
			exchangeParamsItem = new MenuItem();
			exitItem = new MenuItem();
			menuItem5 = new MenuItem();
			menuItem6 = new MenuItem();
			menuItem7 = new MenuItem();
			menuItem8 = new MenuItem();
			menuItem9 = new MenuItem();
			menuItem10 = new MenuItem();
			progressBar = new ProgressBar();
			statusBar = new System.Windows.Forms.StatusBar();
			panel1 = new System.Windows.Forms.Panel();
			resultLabel = new System.Windows.Forms.Label();
			resultPictureBox = new System.Windows.Forms.PictureBox();
			imageList = new ImageList(components);
			notifyIcon = new NotifyIcon(components);
			trayMenu = new ContextMenu();
			menuItem2 = new MenuItem();
			menuItem3 = new MenuItem();
			richTextBox = new RichTextBox();
			timer1 = new System.Windows.Forms.Timer(components);
			panel1.SuspendLayout();
			((ISupportInitialize)resultPictureBox).BeginInit();
			SuspendLayout();
			// 
			// toolBar
			// 
			toolBar.Appearance = ToolBarAppearance.Flat;
			toolBar.Buttons.AddRange(new ToolBarButton[] {
            syncButton,
            uploadButton,
            downloadButton});
			toolBar.ButtonSize = new Size(40, 40);
			toolBar.DropDownArrows = true;
			toolBar.ImageList = imageList1;
			toolBar.Location = new Point(0, 0);
			toolBar.Name = "toolBar";
			toolBar.ShowToolTips = true;
			toolBar.Size = new Size(609, 28);
			toolBar.TabIndex = 0;
			toolBar.TextAlign = ToolBarTextAlign.Right;
			toolBar.ButtonClick += new ToolBarButtonClickEventHandler(toolBar_ButtonClick);
			// 
			// syncButton
			// 
			syncButton.ImageIndex = 0;
			syncButton.Name = "syncButton";
			syncButton.Text = "Синхронизировать";
			// 
			// uploadButton
			// 
			uploadButton.ImageIndex = 1;
			uploadButton.Name = "uploadButton";
			uploadButton.Text = "На терминал";
			uploadButton.Visible = false;
			// 
			// downloadButton
			// 
			downloadButton.ImageIndex = 2;
			downloadButton.Name = "downloadButton";
			downloadButton.Text = "С терминала";
			downloadButton.Visible = false;
			// 
			// imageList1
			// 
			imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			imageList1.TransparentColor = System.Drawing.Color.Transparent;
			imageList1.Images.SetKeyName(0, "");
			imageList1.Images.SetKeyName(1, "");
			imageList1.Images.SetKeyName(2, "");
			// 
			// mainMenu
			// 
			mainMenu.MenuItems.AddRange(new MenuItem[] {
            menuItem1,
            menuItem5,
            menuItem9});
			// 
			// menuItem1
			// 
			menuItem1.Index = 0;
			menuItem1.MenuItems.AddRange(new MenuItem[] {
            menuItem4,
            codeMenuItem,
            autorunMenuItem,
            exchangeParamsItem,
            exitItem});
			menuItem1.Text = "Файл";
			// 
			// menuItem4
			// 
			menuItem4.Index = 0;
			menuItem4.Text = "Установка программы терминала...";
			menuItem4.Visible = false;
			menuItem4.Click += new EventHandler(menuItem4_Click);
			// 
			// codeMenuItem
			// 
			codeMenuItem.Index = 1;
			codeMenuItem.Text = "Получить идентификатор терминала...";
			codeMenuItem.Click += new EventHandler(codeMenuItem_Click);
			// 
			// autorunMenuItem
			// 
			autorunMenuItem.Index = 2;
			autorunMenuItem.Text = "Автозапуск при старте Windows";
			autorunMenuItem.Click += new EventHandler(autorunMenuItem_Click);
			// 
			// exchangeParamsItem
			// 
			exchangeParamsItem.Index = 3;
			exchangeParamsItem.Text = "Параметры обмена...";
			exchangeParamsItem.Click += new EventHandler(exchangeParamsItem_Click);
			// 
			// exitItem
			// 
			exitItem.Index = 4;
			exitItem.Text = "Выход";
			exitItem.Click += new EventHandler(exitItem_Click);
			// 
			// menuItem5
			// 
			menuItem5.Index = 1;
			menuItem5.MenuItems.AddRange(new MenuItem[] {
            menuItem6,
            menuItem7,
            menuItem8});
			menuItem5.Text = "Папки";
			// 
			// menuItem6
			// 
			menuItem6.Index = 0;
			menuItem6.Text = "На терминал";
			menuItem6.Visible = false;
			menuItem6.Click += new EventHandler(menuItem6_Click);
			// 
			// menuItem7
			// 
			menuItem7.Index = 1;
			menuItem7.Text = "С терминала";
			menuItem7.Visible = false;
			menuItem7.Click += new EventHandler(menuItem7_Click);
			// 
			// menuItem8
			// 
			menuItem8.Index = 2;
			menuItem8.Text = "Лицензии терминалов";
			menuItem8.Click += new EventHandler(menuItem8_Click);
			// 
			// menuItem9
			// 
			menuItem9.Index = 2;
			menuItem9.MenuItems.AddRange(new MenuItem[] {
            menuItem10});
			menuItem9.Text = "Справка";
			// 
			// menuItem10
			// 
			menuItem10.Index = 0;
			menuItem10.Text = "О программе...";
			menuItem10.Click += new EventHandler(menuItem10_Click);
			// 
			// progressBar
			// 
			progressBar.Dock = DockStyle.Top;
			progressBar.Location = new Point(0, 28);
			progressBar.Name = "progressBar";
			progressBar.Size = new Size(609, 24);
			progressBar.TabIndex = 2;
			// 
			// statusBar
			// 
			statusBar.Location = new Point(0, 337);
			statusBar.Name = "statusBar";
			statusBar.Size = new Size(609, 16);
			statusBar.TabIndex = 3;
			// 
			// panel1
			// 
			panel1.AutoSize = true;
			panel1.Controls.Add(resultLabel);
			panel1.Controls.Add(resultPictureBox);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 52);
			panel1.Name = "panel1";
			panel1.Size = new Size(609, 37);
			panel1.TabIndex = 4;
			panel1.Visible = false;
			// 
			// resultLabel
			// 
			resultLabel.AutoSize = true;
			resultLabel.Location = new Point(44, 2);
			resultLabel.Name = "resultLabel";
			resultLabel.Size = new Size(0, 13);
			resultLabel.TabIndex = 1;
			// 
			// resultPictureBox
			// 
			resultPictureBox.Image = ((Image)(resources.GetObject("resultPictureBox.Image")));
			resultPictureBox.Location = new Point(2, 2);
			resultPictureBox.Name = "resultPictureBox";
			resultPictureBox.Size = new Size(32, 32);
			resultPictureBox.TabIndex = 0;
			resultPictureBox.TabStop = false;
			// 
			// imageList
			// 
			imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			imageList.TransparentColor = System.Drawing.Color.Transparent;
			imageList.Images.SetKeyName(0, "");
			imageList.Images.SetKeyName(1, "");
			// 
			// notifyIcon
			// 
			notifyIcon.ContextMenu = trayMenu;
			notifyIcon.Icon = ((Icon)(resources.GetObject("notifyIcon.Icon")));
			notifyIcon.Text = "Обмен данными с ТСД";
			notifyIcon.Visible = true;
			notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);
			// 
			// trayMenu
			// 
			trayMenu.MenuItems.AddRange(new MenuItem[] {
            menuItem2,
            menuItem3});
			// 
			// menuItem2
			// 
			menuItem2.Index = 0;
			menuItem2.Text = "Развернуть";
			menuItem2.Click += new EventHandler(menuItem2_Click);
			// 
			// menuItem3
			// 
			menuItem3.Index = 1;
			menuItem3.Text = "Выход";
			menuItem3.Click += new EventHandler(menuItem3_Click);
			// 
			// richTextBox
			// 
			richTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right));
			richTextBox.BackColor = System.Drawing.SystemColors.Window;
			richTextBox.BorderStyle = BorderStyle.None;
			richTextBox.DetectUrls = false;
			richTextBox.Location = new Point(4, 100);
			richTextBox.MaxLength = 50000;
			richTextBox.Name = "richTextBox";
			richTextBox.ReadOnly = true;
			richTextBox.Size = new Size(601, 236);
			richTextBox.TabIndex = 5;
			richTextBox.Text = "";
			// 
			// timer1
			// 
			timer1.Enabled = true;
			timer1.Interval = 2000;
			timer1.Tick += new EventHandler(timer1_Tick);
			// 
			// MainForm
			// 
			AutoScaleBaseSize = new Size(5, 13);
			BackColor = System.Drawing.SystemColors.Window;
			ClientSize = new Size(609, 353);
			Controls.Add(richTextBox);
			Controls.Add(panel1);
			Controls.Add(statusBar);
			Controls.Add(progressBar);
			Controls.Add(toolBar);
			Icon = ((Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			Menu = mainMenu;
			Name = "MainForm";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "ZalvaVik: Терминальный обмен данными с ТСД";
			Resize += new EventHandler(MainForm_Resize);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((ISupportInitialize)resultPictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();

		}

		/// <summary>
		/// Moves the log box up into the panel's place and stretches it to 8 px above the status
		/// bar. With the designer sizes, 337 - 52 - 8 gives a height of 277.
		/// </summary>
		private void HideInfoPanel()
		{
			panel1.Visible = false;
			richTextBox.Location = panel1.Location;
			richTextBox.Size = new Size(panel1.Width, statusBar.Top - progressBar.Bottom - 8);
		}

		/// <summary>
		/// The log box is placed 1 px below the auto-sized panel and ends 6 px above the status
		/// bar.
		/// </summary>
		private void ShowInfoPanel(bool success, string message)
		{
			panel1.Visible = true;
			richTextBox.Location = new Point(panel1.Left, panel1.Bottom + 1);
			richTextBox.Size = new Size(panel1.Width, statusBar.Top - panel1.Bottom - 6);
			resultPictureBox.Image = success ? okImage : errorImage;
			resultLabel.Text = message;
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (firstStart)
			{
				firstStart = false;
			}
		}

		/// <summary>
		/// Returns true when the named App Paths key exists in either the native or the Wow6432Node
		/// registry view; an error while opening a key counts as absent.
		/// </summary>
		private bool CheckActiveSync()
		{
			RegistryKey rk = null;
			try
			{
				rk = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\CEAPPMGR.EXE");
			}
			catch { }
			if (rk == null)
			{
				try
				{
					rk = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\CEAPPMGR.EXE");
				}
				catch { }
			}
			if (rk == null)
				return false;
			return true;
		}

		/// <summary>
		/// Does nothing while busy. The buttons disabled here are enabled again by OnWorkCompleted
		/// or EnableSyncButtonIfNotBusy. exchangeWasDone is set only when BeginSynchronize returns
		/// normally, so a start that throws is tried again on a later timer tick.
		/// </summary>
		private void Synchronize()
		{
			if (synchronizer.IsBusy)
				return;

			progressBar.Value = 0;

			syncButton.Enabled = false;
			uploadButton.Enabled = false;
			downloadButton.Enabled = false;
			statusBar.Text = LR.Get("Синхронизация...");

			HideInfoPanel();
			try
			{
				synchronizer.BeginSynchronize();
				exchangeWasDone = true;
			}
			catch (Exception exc)
			{
				AddException(exc);
			}
		}

		/// <summary>
		/// Same pattern as Synchronize without touching exchangeWasDone; the "update.txt" watcher
		/// calls this method.
		/// </summary>
		private void Upload()
		{
			if (synchronizer.IsBusy)
				return;

			progressBar.Value = 0;

			syncButton.Enabled = false;
			uploadButton.Enabled = false;
			downloadButton.Enabled = false;
			statusBar.Text = LR.Get("Выгрузка...");

			HideInfoPanel();
			try
			{
				synchronizer.BeginUpload();
			}
			catch (Exception exc)
			{
				AddException(exc);
			}
		}

		private void Download()
		{
			if (synchronizer.IsBusy)
				return;

			progressBar.Value = 0;

			syncButton.Enabled = false;
			uploadButton.Enabled = false;
			downloadButton.Enabled = false;
			statusBar.Text = LR.Get("Загрузка...");

			HideInfoPanel();
			try
			{
				synchronizer.BeginDownload();
			}
			catch (Exception exc)
			{
				AddException(exc);
			}
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == syncButton)
				Synchronize();
			else if (e.Button == uploadButton)
				Upload();
			else if (e.Button == downloadButton)
				Download();
		}

		private bool MoveBrokenFiles(string path)
		{
			string localPath = new Uri(path).LocalPath;
			dirPath = Path.Combine(Path.GetDirectoryName(localPath), "BrokenFiles");

			if (!Directory.Exists(dirPath))
				Directory.CreateDirectory(dirPath);
			string dstFilename = Path.Combine(dirPath, Path.GetFileName(localPath));

			if (File.Exists(dstFilename))
				File.Delete(dstFilename);

			File.Move(localPath, dstFilename);
			return true;
		}
		private string dirPath;

		private bool enableAutoExchange;
		/// <summary>
		/// Set after a started synchronization and cleared by the timer when no terminal is found,
		/// so each new connection triggers one synchronization.
		/// </summary>
		private bool exchangeWasDone = false;
		/// <summary>
		/// Created lazily by the Android property.
		/// </summary>
		private Alnotor.Warehouse.AndroidDevice android;

		private void AddException(Exception e, bool showStackTrace = false)
		{
			// An XmlException with a source file prints the file name and moves the file aside. It
			// then runs the Synchronizer again, and the panel names the broken-files folder. If
			// that move or rerun throws, only the new error is shown. An XmlException without a
			// source adds nothing to the log box. A SyncWarning reruns without a try block, so its
			// exceptions reach the caller.
			string msg;
			bool needSync=false;
			if (e is XmlException)
			{
				string file = ((XmlException)e).SourceUri;
				if (!string.IsNullOrEmpty(file))
				{
					AddMessage(Environment.NewLine + LR.Get("Данная ошибка произошла в файле: "), true);
					AddMessage(Path.GetFileName(file), false);
					try
					{
						synchronizer.SafeMoveToBrokenFilesFolder(file);
						synchronizer.Synchronize();
						needSync = true;
					}
					catch (Exception eee)
					{
						msg = LR.Get("Ошибка: ") + eee.Message;
						Log.Write(e, Log.LogType.Debug);
						AddMessage(Environment.NewLine + msg, true);
					}
					
				}
			}
			else if (e is SyncWarning)
			{
				needSync = true;
				synchronizer.Synchronize();
			}

			else
			{
				msg = LR.Get("Ошибка: ") + e.Message;
				Log.Write(e, Log.LogType.Debug);
				AddMessage(Environment.NewLine + msg, true);
			}

			if (needSync)
				ShowInfoPanel(false, LR.Get("При синхронизации возникли ошибки, не перенесенные файлы можно найти в папке:\n") + synchronizer.BrokenFilesFolderPath);
			else
				ShowInfoPanel(false, LR.Get("При синхронизации возникли ошибки"));

			// Appends the stack trace, then each inner exception numbered from 1 with its message
			// and trace.
			if (showStackTrace)
			{
				msg = Environment.NewLine + e.StackTrace;
				Exception ex = e.InnerException;
				int n = 1;
				while (ex != null)
				{
					msg += string.Format(" inner {0}: ", n) + ex.Message + ex.StackTrace;
					ex = ex.InnerException;
					n++;
				}
				AddMessage(msg, true);
			}
		}

		private void AddMessage(string text, bool error)
		{
			// The caret moves to the end so the colour and font apply only to the appended text.
			// Errors are red bold. Formatting is reset to black regular afterwards, so later
			// appends do not inherit it.
			if (richTextBox.TextLength > 0)
				richTextBox.AppendText(Environment.NewLine);
			richTextBox.Select(richTextBox.TextLength, 0);
			if (error)
			{
				richTextBox.SelectionColor = Color.Red;
				richTextBox.SelectionFont = new Font(richTextBox.Font, FontStyle.Bold);
			}
			else
			{
				richTextBox.SelectionColor = Color.Black;
				richTextBox.SelectionFont = richTextBox.Font;
			}
			richTextBox.AppendText(text);
			richTextBox.SelectionColor = Color.Black;
			richTextBox.SelectionFont = richTextBox.Font;
			richTextBox.ScrollToCaret();
		}

		private void ShowDownloadingProgress(int percent, long bytesLoaded, long bytesTotal)
		{
			// Repeated percents are skipped. The first report appends a green line. Later reports
			// find the last "[Загружено" marker and replace everything from it to the end of the
			// text. For example 10% then 20% leaves one line reading 20%, but anything appended
			// after the line would be replaced too.
			if (lastPercent == percent)
				return;
			lastPercent = percent;

			string text = string.Format("[Загружено {0}%, {1} из {2} байт]", percent, bytesLoaded, bytesTotal);
			int firstIndex = 0;
			int lastIndex = 0;
			if (downloadingMessageShown)
			{
				firstIndex = richTextBox.Text.LastIndexOf("[Загружено");
				if (firstIndex > -1)
				{
					lastIndex = richTextBox.Text.Length;
					richTextBox.Select(firstIndex, lastIndex - firstIndex);
					richTextBox.SelectionColor = Color.Green;
					richTextBox.SelectedText = text;
					richTextBox.SelectionLength = 0;
					richTextBox.SelectionColor = Color.Black;
				}
			}
			else
			{
				if (richTextBox.TextLength > 0)
					richTextBox.AppendText(Environment.NewLine);
				richTextBox.AppendText(text);
				firstIndex = richTextBox.Text.LastIndexOf("[Загружено");
				if (firstIndex > -1)
				{
					lastIndex = richTextBox.Text.Length;
					richTextBox.Select(firstIndex, lastIndex - firstIndex);
					richTextBox.SelectionColor = Color.Green;
					richTextBox.SelectionLength = 0;
					richTextBox.SelectionColor = Color.Black;
				}
			}
			downloadingMessageShown = true;
		}

		private void OnProgressChanged(object sender, ProgressInfo e)
		{
			AddMessage(e.Message, e.IsError);
			int progress = e.Progress;
			// Values above the bar's maximum are clamped, so a report of 120 shows as full.
			if (e.Progress > progressBar.Maximum)
				progress = progressBar.Maximum;
			progressBar.Value = progress;
		}

		private void OnWorkCompleted(object sender, WorkCompleteInfo e)
		{
			// Reports for "GetTerminalId" leave the buttons and progress as they are and only show
			// an error.
			if (e.Description == "GetTerminalId")
			{
				if (e.Result is Exception)
					AddException(e.Result as Exception);
			}
			else
			{
				syncButton.Enabled = true;
				uploadButton.Enabled = true;
				downloadButton.Enabled = true;
				progressBar.Value = 100;
				var info = e;
				if (info.Result is Exception)
				{
					AddException(info.Result as Exception);
					statusBar.Text = LR.Get("Ошибка");
					// Missing licence: opens TerminalIdForm with instructions for requesting a
					// licence file.
					if (info.Result is MissingDeviceIdException)
					{
						TerminalIdForm form = new TerminalIdForm(synchronizer);
						form.Description = LR.Get("У вас нет лицензии на использование обмена данными для данного терминала.  "
							+ "Чтобы получить лицензию, отправьте код устройства, показанный ниже, в электронном письме "
							+ "к вашему продавцу с просьбой подготовить и прислать вам файл лицензии.\r\n"
							+ "Если терминалов несколько, поочередно вставьте их в кредл, "
							+ "получите код устройства и укажите в письме продавцу соответствующие коды для всех них.");
						form.ShowDialog(this);
					}
				}
				else
				{
					ShowInfoPanel(true, LR.Get("Синхронизация успешно завершена."));
					statusBar.Text = LR.Get("Синхронизация успешно завершена.");
				}
			}
		}

		private void synchronizer_ProgressChanged(object sender, ProgressInfo e)
		{
			if (IsDisposed || Disposing)
				return;

			try
			{
				// Invoke is synchronous, so the Synchronizer's thread waits until the UI has shown
				// the message; errors are swallowed.
				Invoke(new ProgressEventHandler(OnProgressChanged), sender, e);
			}
			catch { }
		}

		private void synchronizer_WorkCompleted(object sender, WorkCompleteInfo e)
		{
			if (IsDisposed || Disposing)
				return;

			try
			{
				Invoke(new WorkCompletedEventHandler(OnWorkCompleted), sender, e);
			}
			catch { }
		}

		private void codeMenuItem_Click(object sender, EventArgs e)
		{
			TerminalIdForm form = new TerminalIdForm(synchronizer);
			form.ShowDialog(this);
		}

		private void exitItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void menuItem2_Click(object sender, EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void menuItem3_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			// Minimizing hides the window, leaving only the tray icon, whose menu and double-click
			// bring it back.
			if (this.WindowState == FormWindowState.Minimized)
			{
				this.Hide();
			}
		}

		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			this.Show();
			this.WindowState = FormWindowState.Normal;
		}

		private void RunClientSetup()
		{
			// Starts Setup.exe from the startup folder; its menu item is hidden in the designer. A
			// failure to start is shown in the log box.
			Process.Start(System.IO.Path.Combine(Application.StartupPath, "Setup.exe"));
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			try
			{
				RunClientSetup();
			}
			catch (Exception ex)
			{
				AddMessage(LR.Get("Synchronizer\\Alnotor.ZalvaVik.Synchronizer\\MainForm.cs:820") + ex.Message, true);
			}
		}

		private void exchangeParamsItem_Click(object sender, System.EventArgs e)
		{
			// Fills the dialog with the current settings. On OK they are written back, the buttons
			// are enabled when possible, and SaveOptions stores them and rebuilds the watchers.
			// The dialog is shown without an owner window.
			ExchangeParamsForm form = new ExchangeParamsForm(this.synchronizer);
			form.DefaultFolder = synchronizer.DefaultFolder;
			form.TerminalFolders = synchronizer.TerminalFolders;
			form.ExchangeMode = synchronizer.ExchangeMode;
			form.AppInstance = synchronizer.AppInstance;
			form.SustainArchive = synchronizer.SustainArchive;
			form.NotDeleteDocs = synchronizer.NotDeleteDocs;
			form.DocDeletingCondition = synchronizer.DocDeletingCondition;
			form.AndroidExchangeMode = synchronizer.AndroidExchangeMode;
			if (form.ShowDialog() == DialogResult.OK)
			{
				synchronizer.DefaultFolder = form.DefaultFolder;
				synchronizer.SetTerminalFolders(form.TerminalFolders);
				synchronizer.SustainArchive = form.SustainArchive;
				synchronizer.ExchangeMode = form.ExchangeMode;
				synchronizer.AppInstance = form.AppInstance;
				synchronizer.NotDeleteDocs = form.NotDeleteDocs;
				synchronizer.DocDeletingCondition = form.DocDeletingCondition;
				synchronizer.AndroidExchangeMode = form.AndroidExchangeMode;
				EnableSyncButtonIfNotBusy();
				SaveOptions();
			}
		}

		private void EnableSyncButtonIfNotBusy()
		{
			// Enables only when idle and an exchange folder is set; it never disables.
			if (!synchronizer.IsBusy && !string.IsNullOrEmpty(synchronizer.DefaultFolder))
			{
				syncButton.Enabled = true;
				uploadButton.Enabled = true;
				downloadButton.Enabled = true;
			}
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			Process.Start("explorer.exe", SyncFolders.UploadConvertFolder);
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			Process.Start("explorer.exe", SyncFolders.DownloadConvertFolder);
		}
		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			Process.Start("explorer.exe", SyncFolders.LicenseAppFolder);
		}

		private void menuItem10_Click(object sender, System.EventArgs e)
		{
			AboutForm about = new AboutForm();
			about.ShowDialog();
		}


		private void timer1_Tick(object sender, EventArgs e)
		{
			// Runs every 2 s on the UI thread. The timer is switched off while the check runs on a
			// pool thread, because connecting to a device can block. Ticks never overlap, and the
			// finally block turns the timer back on.
			if (synchronizer.IsBusy || !enableAutoExchange)
				return;
			timer1.Enabled = false;

			System.Threading.ThreadPool.QueueUserWorkItem(_ =>
			{
				try
				{
					// Trace: no device gives exchangeWasDone false. A device plugged in starts one
					// sync and sets the flag. Later ticks with the device still present do
					// nothing. Unplugging clears the flag again.
					if (first || TerminalAvailable())
					{
						first = false;
						if (!exchangeWasDone)
							this.Invoke(new Action(() => Synchronize()));
					}
					else
						exchangeWasDone = false;
				}
				catch (Exception ex)
				{
					if (IsHandleCreated)
						this.Invoke(new Action(() => AddException(ex)));
				}
				finally
				{
					// Runs on the UI thread because the WinForms Timer must be enabled there; a
					// form closed meanwhile has no window to invoke on and no timer to turn on.
					if (IsHandleCreated)
						this.Invoke(new Action(() => timer1.Enabled = true));
				}
			}
			);
		}
		private Alnotor.Warehouse.AndroidDevice Android{

			get{
				// Built once with the AppInstance current at first use; it is not rebuilt when the
				// instance changes.
				if(android == null) android = new Alnotor.Warehouse.AndroidDevice(synchronizer.AppInstance);
				return android;
			}
		}

		bool TerminalAvailable()
		{
			// Checks run in order: ADB when that mode is selected, then the Android device
			// connection, which also runs in ADB mode when ADB fails, then
			// RemoteDeviceManager.Dflt. The first success returns true. Failed Android checks are
			// logged at Debug level and fall through. Any other exception gives false.
			RemoteDeviceManager rdm = null;
			try
			{

				#region Android
				bool result=false;
				if (synchronizer.AndroidExchangeMode == AndroidExchangeMode.ADB)
				{
					try
					{
						result = synchronizer.IsAdbAvailaible();
					}
					catch (Exception ex)
					{
						Log.Write(ex, Log.LogType.Debug);
					}
					if (result)
						return result;
				}

				try
				{
					if (!result)
					{
						// Connects when needed, reads the state and always disconnects, so the
						// device is not left held between ticks.
						var dev = Android;
						if (!dev.Connected)
							dev.Connect();
						result = dev.Connected;
						dev.Disconnect();
					}
				}
				catch (Exception ex)
				{
					Log.Write(ex, Log.LogType.Debug);
				}
				#endregion
				#region WM 
				if (result) return result;
				// Disposed right away on the normal path and set to null, so the finally block
				// disposes it only when an exception interrupted this step.
				rdm = RemoteDeviceManager.Dflt;
				result = rdm.Devices.FirstConnectedDevice != null;
				rdm.Dispose();
				rdm = null;
				#endregion
				return result;
			}
			catch (COMException exc)
			{
				// COM errors whose message contains this identifier are not logged; every other
				// COM error is logged at Info level.
				if (!exc.Message.Contains("35440327-1517-4B72-865E-3FFE8E97002F"))
					Log.Write(exc, Log.LogType.Info);
			}
			catch (Exception exc)
			{
				Log.Write(exc, Log.LogType.Debug);
			}
			finally
			{
				if (rdm != null)
					rdm.Dispose();
			}

			return false;
		}

		private void autorunMenuItem_IfChecked()
		{

			try
			{
				// Checked when the current user's Run key has a value named after the executable.
				// If the key is missing, the exception is swallowed and the item stays unchecked.
				using (RegistryKey lrk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run"))
					autorunMenuItem.Checked = Array.IndexOf(lrk.GetValueNames(), ExecAppName) != -1;

			}
			catch { }
		}

		private void autorunMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Toggles the value. Adding writes the quoted local path from the assembly
				// CodeBase plus the switch, for example "C:\App\Sync.exe" /minimized. The check
				// mark flips only after the registry write succeeds; errors are shown with the
				// exception type as the caption.
				using (RegistryKey lrk = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true))
					if (Array.IndexOf(lrk.GetValueNames(), ExecAppName) == -1)
					{
						string path = this.GetType().Assembly.CodeBase;
						Uri uri = new Uri(path);
						path = uri.LocalPath;
						lrk.SetValue(ExecAppName, "\"" + path + "\" " + "/minimized");
					}
					else
						lrk.DeleteValue(ExecAppName);
				autorunMenuItem.Checked = !autorunMenuItem.Checked;
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, exc.GetType().FullName);
			}
		}
	}
}
