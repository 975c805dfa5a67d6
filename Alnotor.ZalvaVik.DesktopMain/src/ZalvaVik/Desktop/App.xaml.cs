/*
 * Hosts the WPF desktop process that gathers technical-support data for one application instance.
 * Main reads an /id argument and runs the application, and OnStartup sets up logging and app-wide
 * TextBox behaviour, then shows SupportWizard modally and shuts down once it closes. Shared state
 * lives in lazily filled static caches (instance, description, product selector, settings,
 * resource manager) that other code reads through static properties. Instance must be resolved
 * only after Main has parsed the arguments, because the search prefers ArgumentsAppInstanceId. The
 * connector and authentication helpers serialize on a lock over the App type and remember the last
 * authentication result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Alnotor.Common;
using Alnotor.Warehouse;
using Alnotor.Warehouse.Com;

using Alnotor.Infrastructure;
using Alnotor.ZalvaVik.Desktop.Products;
using Alnotor.ZalvaVik.Desktop.Support;
using System.Windows.Threading;
using System.Resources;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Alnotor.ZalvaVik.Desktop
{
    public partial class App : Application
    {
        /// <summary>
        /// Cache behind Instance; it is filled lazily by SearchAppInstance and kept only when
        /// non-null.
        /// </summary>
        private static AppInstance instance = null;
        /// <summary>
        /// Main storage connector; Connector creates it, and a successful
        /// InitializeConnectorAndAuth replaces it when asked to.
        /// </summary>
        public static StorageConnector _connector = null;
        /// <summary>
        /// Result of the most recent real authentication attempt; InitializeConnectorAndAuth
        /// returns it unchanged when it skips authenticating.
        /// </summary>
        private static bool lastAuthResult = false;

        static App()
        {
            // Registers UserControl as an owner of Window.TitleProperty, so user controls get a
            // Title dependency property that behaves like the window one.
            Window.TitleProperty.AddOwner(typeof(System.Windows.Controls.UserControl));
        }

        /// <summary>
        /// WPF needs the UI thread to run in a single-threaded apartment, and this attribute sets
        /// that because Main is written by hand.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Sets the UI culture before any window or resource lookup, so culture-specific
                // resources resolve to Russian.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");

	            // Accepts the instance id either as the argument after /id or joined to it. The
	            // switch match ignores case, and a later occurrence overwrites an earlier one.
	            for (int i = 0; i < args.Length; ++i)
	            {
		            if (string.IsNullOrEmpty(args[i]))
			            continue;

		            if (args[i].ToLower() == "/id")
		            {
			            // A trailing /id with nothing after it ends parsing and leaves the id
			            // unset.
			            if (i == args.Length - 1)
				            break;

			            // Strips surrounding spaces and quotes, so /id "ABC" yields ABC.
			            ArgumentsAppInstanceId = args[i + 1].Trim(' ', '"', '\'');
		            }
		            else if (args[i].ToLower().StartsWith("/id"))
		            {
			            // Takes everything after the first three characters of the original text,
			            // so /IDABC yields ABC.
			            ArgumentsAppInstanceId = args[i].Substring(3);
			        }
	            }


	            App app = new App();
                // The handler is attached before Run, so exceptions raised on the dispatcher
                // during startup are shown instead of ending the process.
                app.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(app_DispatcherUnhandledException);
                app.Run();
            }
            catch (Exception ex)
            {
                // Catches failures that occur while constructing the application or that escape
                // Run.
                Log.Write("Ошибка при инициализации приложения Desktop.exe", ex);
                System.Windows.MessageBox.Show("Ошибка при инициализации приложения Desktop.exe", LR.Get("Ошибка"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// Loads every DLL in the instance's Control Panel\Addins folder and registers it in
        /// StorageConnector.ExtensionAssemblies. It also adds the namespace of each IConnector
        /// implementation to SerializationContext.TryOutNamespaces. A missing folder does nothing.
        /// </summary>
        static void LoadAddins(AppInstance instance)
        {
            string addinsFolder = System.IO.Path.Combine(instance.Folder, @"Control Panel\Addins");

            if (Directory.Exists(addinsFolder))
            {
                foreach (string filename in Directory.GetFiles(addinsFolder, "*.dll"))
                {
                    try
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(filename);
                        // The assembly is registered before its types are scanned, so if type
                        // loading fails below, the failure is logged but the assembly stays in the
                        // extension list.
                        StorageConnector.ExtensionAssemblies.Add(asm);

                        foreach (Type t in asm.GetTypes())
                        {
                            // Each namespace is added once, even when several connector types or
                            // several add-ins share it.
                            if (typeof(Alnotor.Connectivity.IConnector).IsAssignableFrom(t))
                                if (!SerializationContext.TryOutNamespaces.Contains(t.Namespace))
                                    SerializationContext.TryOutNamespaces.Add(t.Namespace);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A library that fails is logged and skipped, and the remaining files
                        // still load.
                        Log.Write("Ошибка при загрузке библиотеки " + filename, ex);
                    }

                }

            }
        }

        /// <summary>
        /// Initializes the log twice. When an instance is resolved, it first targets that
        /// instance's Desktop log at the level from its data-service config. Then, in every case,
        /// it targets the Exchange-level Desktop log at Debug level.
        /// </summary>
        private void InitLog()
        {
            // Reading Instance here triggers the lazy instance search, so the /id argument parsed
            // in Main is already in effect.
            AppInstance currInstance = Instance;
            if (currInstance != null)
            {
                AppInstanceDataServiceConfig dsConfig = new AppInstanceDataServiceConfig(currInstance.AppId,
                    currInstance.Folders.DataServicePath, FolderInfo.GetPlatformDataServiceDir());

                string logFilename = currInstance.Folders.GetMainLogFilePath(FolderInfo.LogFunction.Desktop);

                Alnotor.Common.Log.Initialize(logFilename, true, dsConfig.Config.LogLevel.ToString(), false);
            }

            string logDesktopFilename = FolderInfo.GetLogFilePath(FolderInfo.LevelType.Exchange, FolderInfo.LogFunction.Desktop, string.Empty, null);

            Alnotor.Common.Log.Initialize(logDesktopFilename, true, "Debug", false);
        }

        public bool IsShuttingDown
        {
            get;
            set;
        }

        /// <summary>
        /// Order matters here. Logging is set up first so every later step can write to it.
        /// ShutdownMode is switched to explicit before the wizard opens, so closing the dialog does
        /// not end the application on its own.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            InitLog();

            Alnotor.Common.Log.Write("Desktop.exe log initialized", Common.Log.LogType.Detail);

            AssemblyCommonPathResolver.Register();

            base.OnStartup(e);

            // Class handlers apply to every TextBox in the process, including ones created later.
            System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox),
                TextBox.KeyDownEvent, new RoutedEventHandler(TextBox_KeyDown));

            System.Windows.EventManager.RegisterClassHandler(typeof(System.Windows.Controls.TextBox),
                TextBox.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));

            Alnotor.Common.Log.Write("Desktop.exe read settings and start wizard", Common.Log.LogType.Detail);

            try
	        {
                System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                // Passes the instance's description when an instance was found, and null
                // otherwise.
                SupportWizard wizard = new SupportWizard(Instance != null ? Instance.GetAppDescription() : null);
		        wizard.Title = LR.Get("Technical Support Data");
		        wizard.ShowDialog();

                // Ends the application once the modal wizard returns, whatever the dialog result.
                System.Windows.Application.Current.Shutdown();
	        }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(
                    String.Format(LR.Get("Ошибка при открытии мастера настройки.") + ex.Message),
                    LR.Get("Ошибка"), MessageBoxButton.OK, MessageBoxImage.Error);

                Alnotor.Common.Log.Write("Ошибка при открытии мастера настройки.", ex);

                // On failure the application stays alive unless it is already shutting down; with
                // OnMainWindowClose it then ends when its main window closes.
                if (IsShuttingDown)
                    return;
			    System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            }
        }


        /// <summary>
        /// Selects all the text whenever any TextBox receives focus, so typing replaces the old
        /// value.
        /// </summary>
        void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            textBox.SelectAll();
        }

        /// <summary>
        /// Makes Enter move focus to the next control, as Tab would, in single-line text boxes.
        /// </summary>
        void TextBox_KeyDown(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!(e is System.Windows.Input.KeyEventArgs)) 
                return;

            System.Windows.Input.KeyEventArgs keyArgs = e as System.Windows.Input.KeyEventArgs;
            if (keyArgs.Key == Key.Enter || keyArgs.Key == Key.Return)
            {
                System.Windows.Controls.TextBox related = e.OriginalSource as System.Windows.Controls.TextBox;
                if (related == null)
                    return;

                // Multi-line boxes keep Enter for themselves: those that accept returns, and those
                // that show a vertical scroll bar with wrapping text.
                if (related.AcceptsReturn || (related.VerticalScrollBarVisibility == ScrollBarVisibility.Visible && related.TextWrapping ==  TextWrapping.Wrap)) 
                    return;
                
                (sender as System.Windows.Controls.TextBox).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        #region Свойства

        /// <summary>
        /// Set by Main from the /id argument; SearchAppInstance uses it to choose among several
        /// instances.
        /// </summary>
        public static string ArgumentsAppInstanceId { get; set; }

		public static bool UpdateMode { get; set; }
		
        public static bool SupportPageStart
        {
            get { return true; }
        }

        public static bool CertificateInstallation { get; set; }
        public static string CertificateInstallationThumb { get; set; }

        /// <summary>
        /// Resolves the instance lazily. A null result is not cached, so each read repeats the
        /// search until an instance is found. The setter replaces the cache directly.
        /// </summary>
        public static AppInstance Instance
        {
            get
            {
                if (instance == null)
                    instance = SearchAppInstance();

                return instance;
            }

            set
            {
                instance = value;
            }
        }


        /// <summary>
        /// Creates the main connector on first read and authenticates it, shutting the application
        /// down if authentication fails. The connector is stored before authenticating, so it is
        /// returned even when authentication fails.
        /// </summary>
        public static StorageConnector Connector
        {
            get
            {
                // Monitor locks are re-entrant, so the nested lock on the same type inside
                // InitializeConnectorAndAuth does not block this thread.
                lock (typeof(App))
                {
                    if (_connector == null)
                    {
                        _connector = new StorageConnector();
                        InitializeConnectorAndAuth(_connector, true, true);
                    }

                    return _connector;
                }
            }
        }


        /// <summary>
        /// Authenticates a connector as a member of the Admins group for the resolved instance.
        /// With no connector given, a new one is created with a false constructor argument. Returns
        /// false when no WPF application exists. Returns the remembered lastAuthResult without
        /// authenticating when the connector already has a current app id or no instance is found.
        /// On success, and only if asked, the connector becomes the main one; on the Connector path
        /// it is already that same object.
        /// </summary>
        private static bool InitializeConnectorAndAuth(Alnotor.Warehouse.StorageConnector connectorFor, bool initializeMainConnectorOnAuth, bool shutdownInNotAuth)
        {
            Alnotor.Warehouse.StorageConnector connectorTemp = null;

            lock (typeof(App))
            {
                if (System.Windows.Application.Current == null)
                    return false;

                if (connectorFor == null)
                {
                    connectorTemp = new StorageConnector(false);
                }
                else
                {
                    connectorTemp = connectorFor;
                }

                if (!string.IsNullOrEmpty(connectorTemp.CurrentAppId) || Instance == null)
                    return lastAuthResult;

                // Binds the connector to the resolved instance before authenticating against that
                // instance's folder.
                connectorTemp.SelectCurrentApp(Instance.Id);

                var userAuthenticator = new Alnotor.Warehouse.Com.Security.UserAuthFileForm(Instance.Folder);
                bool success = userAuthenticator.Authenticate(connectorTemp, Alnotor.Security.RoleUserGroup.Admins, true);
                lastAuthResult = success;
                if (!success)
                {
                    try
                    {
                        // Exit code 401 marks a shutdown caused by failed authentication. Any
                        // exception from Shutdown is swallowed, and the failure is still returned.
                        if (shutdownInNotAuth)
                            System.Windows.Application.Current?.Shutdown(401);

                        return success;
                    }
                    catch (Exception)
                    {
                        return success;
                    }
                }
                else if (initializeMainConnectorOnAuth)
                    _connector = connectorTemp;

                return success;
            }
        }

        /// <summary>
        /// Re-runs authentication on a new connector without shutting down on failure; on success,
        /// that connector replaces the main one.
        /// </summary>
        public static bool ForceAuth()
        {
            lock (typeof(App))
            {
                return InitializeConnectorAndAuth(null, true, false);
            }
        }


        /// <summary>
        /// Picks the instance named by the /id argument when it exists, otherwise the only
        /// installed instance, otherwise null. For example, an unknown id with exactly one instance
        /// still returns that instance, but with two instances returns null. Any error while
        /// listing instances also yields null.
        /// </summary>
        private static AppInstance SearchAppInstance()
        {
            try
            {
                AppInstanceCollection apps = new Alnotor.Infrastructure.AppsManager().GetAppInstances(true);

                if (!string.IsNullOrEmpty(App.ArgumentsAppInstanceId))
                {
                    AppInstance appInstance = apps.FindById(ArgumentsAppInstanceId);
                    if (appInstance != null)
                        return appInstance;
                }

                if (apps.Count == 1)
                    return apps[0];

                return null;
            }
            catch
            {
                return null;
            }

        }


        public static string BaseDirectory
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }



        /// <summary>
        /// Builds the selector lazily. If creation throws, null is kept and creation is retried on
        /// the next read. With no description, the factory supplies a DefaultSelector.
        /// </summary>
        public static Products.IProductSelector ProductSelector
        {
            get
            {
                if (productSelector != null)
                    return productSelector;

                try
                {
                    productSelector = ProductSelectorFactory.GetByProduct(AppDescription);
                }
                catch
                {

                }

                return productSelector;
            }
        }

        private static Products.IProductSelector productSelector = null;



        /// <summary>
        /// Description of the resolved instance, cached once read. A missing instance or a failed
        /// read gives null, and the read is retried next time.
        /// </summary>
        public static AppDescription AppDescription
        {
            get
            {
                if (appDescr != null)
                    return appDescr;

                AppInstance inst = Instance;
                if (inst == null)
                    return null;

                try
                {
                    appDescr = inst.GetAppDescription();
                    // Also resets the product selector to match the newly read description,
                    // replacing any default selector chosen earlier while the description was
                    // unknown.
                    productSelector = ProductSelectorFactory.GetByProduct(appDescr);
                }
                catch
                {

                }

                return appDescr;
            }
        }


        public static string AppDescriptionText
        {
            get
            {
                return GetAppDescription(true);
            }
        }

        public static string AppDescriptionShortText
        {
            get
            {
                return GetAppDescription(false);
            }
        }

        public static string AppInstanceText
        {
            get
            {
                return GetInstanceDescription(false);
            }
        }

        static AppDescription appDescr = null;

        /// <summary>
        /// Formats the application name, optionally with its version: name X and version 1.2 give
        /// "X, v.1.2". Without a description, a fixed placeholder text is returned.
        /// </summary>
        public static string GetAppDescription(bool withVersion)
        {
            if (App.AppDescription == null)
                return "Неизвестное приложение";

            if (withVersion)
                return string.Format("{0}, v.{1}", App.AppDescription.AppName, App.AppDescription.AppVersion);
            else
                return string.Format("{0}", App.AppDescription.AppName);
        }

        /// <summary>
        /// Builds the database label from the instance name. It adds ", v. " and the application
        /// version only when requested and a description exists.
        /// </summary>
        public static string GetInstanceDescription(bool withVersion)
        {
            if (Instance == null)
                return "Неизвестная база";

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("База данных «{0}»", Instance.Name);

            if (withVersion)
                if (AppDescription != null)
                    sb.AppendFormat(", v. {0}", AppDescription.AppVersion);

            return sb.ToString();
        }


        /// <summary>
        /// Settings of the resolved instance, loaded once under their own lock; Refresh drops the
        /// cache so the next read loads them again. With no instance, null is returned and not
        /// cached.
        /// </summary>
        public static AppInstanceSettings AppSettings
        {
            get
            {
                lock (lockAppSetingsObj)
                {
                    if (appSettings != null)
                        return appSettings;

                    if (Instance == null)
                        return null;

                    appSettings = Instance.GetSettings();
                    return appSettings;
                }
            }
        }

        static AppInstanceSettings appSettings = null;
        static object lockAppSetingsObj = new object();

        /// <summary>
        /// Drops the cached settings. A soft refresh within 3000 ms of the previous drop is
        /// ignored, while soft set to false always drops. For example, soft calls at 0 s and 1.5 s
        /// clear the cache once, and a soft call at 4 s clears it again.
        /// </summary>
        public static void Refresh(bool soft = true)
        {
            DateTime dnow = DateTime.Now;
            if (!soft || (dnow - lastRefresh).TotalMilliseconds > 3000)
            {
                appSettings = null;
                lastRefresh = dnow;
            }
        }

        public static event EventHandler OnRefresh;
        /// <summary>
        /// Raises OnRefresh with a null sender and null arguments; Refresh does not raise this
        /// event.
        /// </summary>
        public static void RaiseOnRefresh()
        {
            if (OnRefresh != null)
                OnRefresh(null, null);
        }

        static DateTime lastRefresh = DateTime.MinValue;

        public static string AdditionalBasesDefaultFolderName = "Базы 1С";
        /// <summary>
        /// Needs a resolved instance, because Instance.Folder is read without a null check.
        /// </summary>
        public static string Get1CBaseFolder()
        {
            return Path.Combine(Instance.Folder, AdditionalBasesDefaultFolderName);
        }

        /// <summary>
        /// Признак режима работы с 1С (для определённых продуктов)
        /// </summary>
        public static bool OneCMode
        {
            // 1C mode needs both the OneC exchange type and a connection string. An error reading
            // settings (no app instance, so no settings) counts as no 1C mode, as in the other modes.
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (string.IsNullOrEmpty(AppSettings.TryGetValue("ПодключеннаяБазаСтрокаСоединения", "") as string) || exType != "OneC")
                        return false;

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Признак режима обмена (для определённых продуктов)
        /// </summary>
        public static bool XlsCsvMode
        {
            // True when ExchangeType is exactly XlsCsv or ends with CSV, compared
            // case-sensitively. Missing settings or a non-string value throw inside the try and
            // yield false.
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (exType == "XlsCsv" || exType.EndsWith("CSV"))
                        return true;
                }
                catch
                {

                }

                return false;
            }
        }

        /// <summary>
        /// Exact match on ExchangeType; SelfOneCMode and BitrixMode use the same pattern with their
        /// own values.
        /// </summary>
        public static bool FrontolMode
        {
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (exType == "FRONTOL")
                        return true;
                }
                catch
                {

                }

                return false;
            }
        }

        /// <summary>
        /// True when the instance folder contains a DOSTUP directory; no instance or a file-system
        /// error gives false.
        /// </summary>
        public static bool NeedDosTSD
        {
            get
            {
                try
                {
                    AppInstance inst = Instance;
                    if (inst == null)
                        return false;

                    string fpath = Path.Combine(inst.Folder, "DOSTUP");
                    return Directory.Exists(fpath);
                }
                catch
                {
                }
		        return false;
            }
        }

		public static bool BitrixMode
        {
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (exType == "BITRIX")
                        return true;
                }
                catch
                {

                }

                return false;
            }
        }

        /// <summary>
        /// Suffix match, so any ExchangeType ending in COM counts; RESTMode works the same way with
        /// REST.
        /// </summary>
        public static bool OleComMode
        {
            get
            {
                try
                {
	                string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
	                if (exType.EndsWith("COM"))
		                return true;
                }
                catch
                {

                }

                return false;
            }
        }

        public static bool RESTMode
        {
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (exType.EndsWith("REST"))
                        return true;
                }
                catch
                {

                }

                return false;
            }
        }

        public static bool SelfOneCMode
        {
            get
            {
                try
                {
                    string exType = AppSettings.TryGetValue("ExchangeType", "") as string;
                    if (exType == "SELF_ONEC")
                        return true;
                }
                catch
                {

                }

                return false;
            }
        }

		#endregion

		#region Ресурсы по умолчанию

		
		/// <summary>
		/// Looks for appres.resources in the instance folder or, when there is no instance, in the
		/// entry assembly's folder. The manager is created only if that file exists. Otherwise null
		/// is returned, and the lookup with its log line repeats on every read. Once created, the
		/// manager is kept even if the instance changes.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				try
				{
					if (resourceManager == null)
					{
						var currInstance = Instance;
						if (currInstance != null)
						{
							string resPath = Path.Combine(currInstance.Folder, "appres.resources");

							Alnotor.Common.Log.Write("init Resource manager from " + currInstance.Folder);

							if (File.Exists(resPath))
							{
								resourceManager = ResourceManager.CreateFileBasedResourceManager("appres", currInstance.Folder, null);
							}
						}
						else
						{
							var dirPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
							string resPath = Path.Combine(dirPath, "appres.resources");

							Alnotor.Common.Log.Write("init Resource manager from " + dirPath);

							if (File.Exists(resPath))
							{
								resourceManager = ResourceManager.CreateFileBasedResourceManager("appres", dirPath, null);
							}
						}
					}
				}
				catch { }

				return resourceManager;
			}
		}

		/// <summary>
		/// Returns the "app" resource as an icon. Gives null when there are no resources, when the
		/// object is missing or not an icon, or when reading fails.
		/// </summary>
		public static System.Drawing.Icon AppIcon
		{
			get
			{
				if (ResourceManager == null)
					return null;

				try
				{
					return ResourceManager.GetObject("app") as System.Drawing.Icon;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}


        /// <summary>
        /// Converts the logo resource into a WPF image by encoding it as PNG into memory. A missing
        /// resource or any failure gives an empty BitmapImage rather than null.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage LogoImage
        {
            get
            {
                if (ResourceManager == null)
                    return new System.Windows.Media.Imaging.BitmapImage();

                try
                {
                    var img = ResourceManager.GetObject("logo") as System.Drawing.Image;
                    if (img == null)
                        return new System.Windows.Media.Imaging.BitmapImage();

                    MemoryStream str = new MemoryStream();
                    img.Save(str, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                    // Save leaves the stream at its end, so it is rewound for BitmapImage to read
                    // from the start. The stream stays open because an image with the default
                    // cache option may read it after EndInit.
                    str.Position = 0;

                    var ret = new System.Windows.Media.Imaging.BitmapImage();
                    ret.BeginInit();
                    ret.StreamSource = str;
                    ret.EndInit();
                    return ret;
                }
                catch (Exception)
                {
                    return new System.Windows.Media.Imaging.BitmapImage();
                }
            }
        }


        /// <summary>
        /// Same conversion as LogoImage, applied to the fulllogo resource.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage FullLogoImage
        {
            get
            {
                if (ResourceManager == null)
                    return new System.Windows.Media.Imaging.BitmapImage();

                try
                {
                    var img = ResourceManager.GetObject("fulllogo") as System.Drawing.Image;
                    if (img == null)
                        return new System.Windows.Media.Imaging.BitmapImage();

                    MemoryStream str = new MemoryStream();
                    img.Save(str, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                    str.Position = 0;

                    var ret = new System.Windows.Media.Imaging.BitmapImage();
                    ret.BeginInit();
                    ret.StreamSource = str;
                    ret.EndInit();
                    return ret;
                }
                catch (Exception)
                {
                    return new System.Windows.Media.Imaging.BitmapImage();
                }
            }
        }

        #endregion

        #region Вспомогательные методы


        /// <summary>
        /// Treated as supported when no description is available.
        /// </summary>
        public static bool OnlineCallsSupportedByApp
        {
            get
            {
                if (AppDescription == null)
                    return true;

                return AppDescription.OnlineCallsSupported;
            }
        }

        /// <summary>
        /// A versions link is offered only when online calls are not supported and the description
        /// carries a non-empty link.
        /// </summary>
        public static bool VersionsLinkAvaible
        {
            get
            {
                return (!OnlineCallsSupportedByApp && AppDescription != null && !string.IsNullOrEmpty(AppDescription.AppVersionsLink));
            }
        }

        private static ResourceManager resourceManager;

        /// <summary>
        /// Загрузка страницы в браузере
        /// </summary>
        public static void OpenPage(string url, string args = "")
        {
            try
            {
                System.Diagnostics.ProcessStartInfo info = null;

                // Chooses how to open the target. A url ending in exe, compared case-sensitively,
                // is run with args. Anything not starting with http is quoted and passed to
                // explorer.exe, and args are ignored. Everything else goes to the shell as is. For
                // example, setup.exe runs directly, while C:\Docs opens in Explorer. Any error,
                // including a null url, is swallowed.
                if (url.EndsWith("exe"))
                    info = new System.Diagnostics.ProcessStartInfo(url, args);
                else
                    if (!url.StartsWith("http"))
                {
                    url = "\"" + url + "\"";
                    info = new System.Diagnostics.ProcessStartInfo("explorer.exe", url);
                }
                else
                    info = new System.Diagnostics.ProcessStartInfo(url);

                System.Diagnostics.Process.Start(info);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Last-resort handler for exceptions on the UI dispatcher. It logs when the log is ready
        /// and clears any override cursor so a wait cursor does not stay. It shows the message
        /// together with the inner message, and marks the exception handled so the application
        /// keeps running.
        /// </summary>
        static void app_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (Alnotor.Common.Log.IsInitialized)
                Alnotor.Common.Log.Write("Необработанная ошибка", e.Exception);

            System.Windows.Input.Mouse.OverrideCursor = null;

            System.Windows.MessageBox.Show(
                String.Format("Неизвестная ошибка!" + "\r\n{0}{1}",
                    e.Exception.Message,
                    e.Exception.InnerException != null ? "\r\n" + e.Exception.InnerException.Message : ""),
                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);

            e.Handled = true;
        }



        #endregion




	}
}
