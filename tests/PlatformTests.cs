/*
 * Tests for the platform services. They cover how installed database folders are read and looked
 * up by id, how the current database is chosen, where the data service takes its log level from,
 * how the log writes to its files, how localised strings are looked up, and how assemblies are
 * loaded from the common folder. Several tests change shared state: the platform data folder, the
 * static log settings and the assembly resolver. The assembly-wide setting below turns off
 * parallel test runs, so only one test touches that state at a time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Alnotor.Common;
using Alnotor.Infrastructure;
using Alnotor.Warehouse;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alnotor.Tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Installs a database folder under the platform's data folder, as the platform's setup does.
        /// </summary>
        internal static string InstallDatabase(string id, string name, string settings = "")
        {
            // The folder lies in the shared platform data folder, not in a temporary one, so the
            // code that scans installed databases can find it. Each caller must delete the folder
            // when it is done.
            string folder = Path.Combine(FolderInfo.PlatformDataDir, "test-" + id);
            Directory.CreateDirectory(folder);
            // The id, name and settings are placed into the XML as given. With the default empty
            // settings the AppInstance element has no children.
            File.WriteAllText(Path.Combine(folder, "AppInstance.xml"),
                $"<AppInstance Id='{id}' Name='{name}' AppId='{Apps.MdlpLocal.Id}' AppName='МДЛП' AppVersion='1.2'>{settings}</AppInstance>");
            return folder;
        }

        [Fact]
        public void InstalledDatabases_AreReadAndFoundById()
        {
            // Fresh GUIDs keep these folders apart from any other installed database and from
            // earlier runs.
            string first = Guid.NewGuid().ToString(), second = Guid.NewGuid().ToString();
            string folder = InstallDatabase(first, "Склад", "<Setting Key='ExchangeType'>OneC</Setting>");
            string other = InstallDatabase(second, "Магазин");
            // A folder whose AppInstance.xml is cut short and is not valid XML. It shows that the
            // tolerant read skips it and the strict read fails.
            string broken = Path.Combine(FolderInfo.PlatformDataDir, "test-broken");
            Directory.CreateDirectory(broken);
            File.WriteAllText(Path.Combine(broken, "AppInstance.xml"), "<AppInstance");
            try
            {
                var manager = new AppsManager();
                // Guid.ToString gives lowercase hex, so finding the database with the uppercased
                // id shows that FindById ignores case.
                AppInstance found = manager.GetAppInstances(true).FindById(first.ToUpper());
                Assert.Equal("Склад", found.Name);
                Assert.Equal(folder, found.Folder);
                Assert.Equal(Apps.MdlpLocal.Id, found.GetAppDescription().AppId);
                Assert.Equal("1.2", found.GetAppDescription().AppVersion);
                Assert.Equal("OneC", found.GetSettings().TryGetValue("ExchangeType", ""));
                // A key the settings do not have gives back the fallback value passed in.
                Assert.Equal("", found.GetSettings().TryGetValue("Missing", ""));
                Assert.Equal("Магазин", manager.GetAppInstances(true).FindById(second).Name);
                // An unknown id gives null rather than an exception.
                Assert.Null(manager.GetAppInstances(true).FindById("none"));
                // With false, the broken folder is not skipped, and reading it throws an XML
                // exception.
                Assert.ThrowsAny<System.Xml.XmlException>(() => manager.GetAppInstances(false));
            }
            finally
            {
                // The cleanup runs in finally because the folders sit in the shared data folder
                // and would otherwise be found by later runs.
                Directory.Delete(folder, true);
                Directory.Delete(other, true);
                Directory.Delete(broken, true);
            }
        }

        [Fact]
        public void StorageConnector_SelectsAndReturnsCurrentDatabase()
        {
            string id = Guid.NewGuid().ToString();
            string folder = InstallDatabase(id, "Склад");
            try
            {
                var connector = new StorageConnector();
                // The default connector checks the id against the installed databases before
                // storing it.
                connector.SelectCurrentApp(id);
                Assert.Equal(folder, connector.GetCurrentApp().Folder);
                // Logout clears the selection, so no current database is found afterwards.
                connector.Logout();
                Assert.Null(connector.GetCurrentApp());

                Assert.Throws<ArgumentException>(() => connector.SelectCurrentApp("none"));
                // With false, the id is stored without being checked. An unknown id is kept as it
                // stands, and GetCurrentApp then finds nothing and returns null.
                var unchecked_ = new StorageConnector(false);
                unchecked_.SelectCurrentApp("none");
                Assert.Equal("none", unchecked_.CurrentAppId);
                Assert.Null(unchecked_.GetCurrentApp());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DataServiceLogLevel_ComesFromDatabaseThenPlatformThenInfo()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string own = Path.Combine(dir, "own"), platform = Path.Combine(dir, "platform");
            Directory.CreateDirectory(own);
            Directory.CreateDirectory(platform);
            // The search order is traced in three steps. With neither file present, the level is
            // Info.
            Assert.Equal(Log.LogType.Info, new AppInstanceDataServiceConfig("app", own, platform).Config.LogLevel);
            // A file named after the app ("app.config") in the platform folder overrides the
            // default.
            File.WriteAllText(Path.Combine(platform, "app.config"), "<DataService LogLevel='Error' />");
            Assert.Equal(Log.LogType.Error, new AppInstanceDataServiceConfig("app", own, platform).Config.LogLevel);
            // A DataService.config in the database's own folder overrides the platform file.
            File.WriteAllText(Path.Combine(own, "DataService.config"), "<DataService LogLevel='Debug' />");
            Assert.Equal(Log.LogType.Debug, new AppInstanceDataServiceConfig("app", own, platform).Config.LogLevel);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Log_WritesAtAndAboveItsLevelToBothFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string main = Path.Combine(dir, "logs", "main.log"), second = Path.Combine(dir, "second.log");
            Directory.CreateDirectory(Path.GetDirectoryName(main));
            // The existing line shows whether Initialize starts the file afresh or adds to it.
            File.WriteAllText(main, "old line");
            try
            {
                // Here the second argument is false and the level is "Info". The test expects the
                // old line to be gone and Debug and Detail entries to be left out.
                Log.Initialize(main, false, "Info", false);
                // Every entry is also written to this second path, so both files are checked the
                // same way.
                Log.SecondFilePath = second;
                Log.Write("debug line", Log.LogType.Debug);
                Log.Write("detail line", Log.LogType.Detail);
                // With no type given, the entry is written as "[Info] ...".
                Log.Write("info line");
                // The exception overload writes at Error and includes the exception's message.
                Log.Write("failed", new InvalidOperationException("boom"));
                foreach (string file in new[] { main, second })
                {
                    string text = File.ReadAllText(file);
                    Assert.DoesNotContain("old line", text);
                    Assert.DoesNotContain("debug line", text);
                    Assert.DoesNotContain("detail line", text);
                    Assert.Contains("[Info] info line", text);
                    Assert.Contains("[Error] failed", text);
                    Assert.Contains("boom", text);
                }

                // With true, the existing text is kept. With no level given, Debug entries are
                // written.
                Log.Initialize(main, true);
                Log.Write("debug kept", Log.LogType.Debug);
                Assert.Contains("info line", File.ReadAllText(main));
                Assert.Contains("debug kept", File.ReadAllText(main));
            }
            finally
            {
                // SecondFilePath is static. Clearing it keeps later log writes out of the folder
                // that is deleted next.
                Log.SecondFilePath = null;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LR_AnswersFromItsTableAndFallsBackToTheKey()
        {
            // The expected answer is empty rather than the key itself, so this key is answered
            // from the table and not by the fallback.
            Assert.Equal("", LR.Get("Synchronizer\\nohelp"));
            Assert.StartsWith("Не удалось запустить", LR.Get("Synchronizer\\Alnotor.ZalvaVik.Synchronizer\\MainForm.cs:820"));
            // A key missing from the table is returned unchanged.
            Assert.Equal("Синхронизация...", LR.Get("Синхронизация..."));
        }

        [Fact]
        public void AssemblyCommonPathResolver_LoadsAnAssemblyFromTheCommonFolder()
        {
            // A unique name means no assembly of that name can be found anywhere except where this
            // test puts it.
            string name = "CommonOnly" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(AssemblyCommonPathResolver.CommonFolder);
            // AssemblyBuilderAccess.Save lets the dynamic assembly be written to disk. The
            // directory argument places the file in the common folder.
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, AssemblyCommonPathResolver.CommonFolder);
            builder.DefineDynamicModule(name, name + ".dll").DefineType(name + ".Marker", TypeAttributes.Public).CreateType();
            // The file now holds one public type, Marker. It is not in the test's probing path.
            builder.Save(name + ".dll");
            try
            {
                AssemblyCommonPathResolver.Register();
                // Type.GetType with an assembly-qualified name can only succeed if the registered
                // resolver loads the file from the common folder.
                Assert.NotNull(Type.GetType(name + ".Marker, " + name));
            }
            finally
            {
                File.Delete(Path.Combine(AssemblyCommonPathResolver.CommonFolder, name + ".dll"));
            }
        }
    }
}
