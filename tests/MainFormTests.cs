/*
 * Tests how MainForm loads, defaults and saves its exchange settings in the per-program config
 * under the data folder. xUnit builds the class anew for each test: the constructor resets
 * StartupArgumens, prepares SyncFolders and deletes the config, and Dispose deletes it again, so
 * each test starts from no config or one it writes itself. The private Synchronizer is read by
 * reflection to see what each config key became. The parameter test drives the modal
 * ExchangeParamsForm with a timer, then checks both the saved file and a second start.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Alnotor.Infrastructure;
using Alnotor.ZalvaVik;
using Special.Configuration;
using Xunit;

namespace Alnotor.Tests
{
    /// <summary>
    /// The exchange utility's window with its settings in the data folder's config, named after
    /// the running program as LoadOptions names it.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Named after the running executable, so it matches the file that MainForm reads.
        /// </summary>
        private readonly string configPath = Path.Combine(SyncFolders.DataFolder, Path.GetFileName(Application.ExecutablePath) + ".config");

        public MainFormTests()
        {
            // StartupArgumens is static, so a value left by another test would carry over.
            MainForm.StartupArgumens = new string[0];
            SyncFolders.InitFolders();
            // With no config, building MainForm takes the first-start path.
            File.Delete(configPath);
        }

        public void Dispose()
        {
            File.Delete(configPath);
        }

        private static Synchronizer EngineOf(MainForm form)
        {
            // The engine is reachable only through the private field "synchronizer".
            return (Synchronizer)typeof(MainForm).GetField("synchronizer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void WriteConfig(string settings)
        {
            File.WriteAllText(configPath, "<configuration><appSettings>" + settings + "</appSettings></configuration>");
        }

        [Fact]
        public void FirstStart_CopiesTheInstalledConfigIntoTheDataFolder()
        {
            using (new MainForm())
            {
            }
            // On first start the config installed beside the executable is copied with the same
            // text.
            Assert.Equal(File.ReadAllText(Application.ExecutablePath + ".config"), File.ReadAllText(configPath));
        }

        [Fact]
        public void Settings_AreLoadedFromTheConfig_EmptyOnesWithTheirDefaults()
        {
            // Every value differs from its default, and "junk" names no exchange mode.
            WriteConfig("<add key='exchangefolder' value='/x' /><add key='sustainarchive' value='False' /><add key='notdeletedocs' value='True' />" +
                "<add key='docdeletingcondition' value='/doc' /><add key='androidexchangemode' value='junk' /><add key='pda:T1' value='/t1' />");
            using (var form = new MainForm())
            {
                Synchronizer engine = EngineOf(form);
                Assert.Equal("/x", engine.DefaultFolder);
                Assert.False(engine.SustainArchive);
                Assert.True(engine.NotDeleteDocs);
                Assert.Equal("/doc", engine.DocDeletingCondition);
                // An unknown mode name falls back to ADB, while an empty one (below) gives MTP.
                Assert.Equal(AndroidExchangeMode.ADB, engine.AndroidExchangeMode);
                // A key "pda:T1" becomes the TerminalFolders entry "T1" with the prefix removed.
                Assert.Equal("/t1", engine.TerminalFolders["T1"]);
                // Keys left out of the config give Local and SyncFolders.UploadArchiveFolder.
                Assert.Equal(AppInstanceMode.Local, engine.ExchangeMode);
                Assert.Equal(SyncFolders.UploadArchiveFolder, engine.UploadArchiveFolder);
            }

            // Second round: empty values, to see which defaults they bring.
            WriteConfig("<add key='sustainarchive' value='' /><add key='androidexchangemode' value='' />");
            using (var form = new MainForm())
            {
                // An empty sustainarchive counts as true; a missing docdeletingcondition reads as
                // "".
                Assert.True(EngineOf(form).SustainArchive);
                Assert.Equal(AndroidExchangeMode.MTP, EngineOf(form).AndroidExchangeMode);
                Assert.Equal("", EngineOf(form).DocDeletingCondition);
            }
        }

        [Fact]
        public void ExchangeParameters_AreSavedToTheConfigAndReadBackOnTheNextStart()
        {
            string id = Guid.NewGuid().ToString();
            // A fresh GUID keeps this database apart from any already installed.
            string database = PlatformTests.InstallDatabase(id, "Склад");
            // The old terminal entry is there to check that saving drops it.
            WriteConfig("<add key='exchangefolder' value='/old' /><add key='pda:OLD' value='/old-terminal' />");
            try
            {
                using (var form = new MainForm())
                using (var timer = new Timer { Interval = 100 })
                {
                    // The click handler shows the dialog modally and blocks, so the timer's ticks,
                    // which run in the modal loop, find the open dialog, check the values it
                    // loaded, set new ones and close it with OK.
                    timer.Tick += (sender, e) =>
                    {
                        ExchangeParamsForm dialog = Application.OpenForms.OfType<ExchangeParamsForm>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        // Stopped first, so a later tick can't handle the same dialog again.
                        timer.Stop();
                        Assert.Equal("/old", dialog.DefaultFolder);
                        Assert.Equal("/old-terminal", dialog.TerminalFolders["OLD"]);
                        dialog.DefaultFolder = "/new";
                        dialog.TerminalFolders = new Hashtable { { "T2", "/t2" } };
                        dialog.ExchangeMode = AppInstanceMode.AppsManager;
                        dialog.AppInstance = new AppsManager().GetAppInstances(true).FindById(id);
                        dialog.SustainArchive = false;
                        dialog.NotDeleteDocs = true;
                        dialog.DocDeletingCondition = "/doc[@done]";
                        dialog.AndroidExchangeMode = AndroidExchangeMode.ADB;
                        dialog.DialogResult = DialogResult.OK;
                    };
                    timer.Start();
                    // The handler is private; it returns only after the dialog has closed.
                    typeof(MainForm).GetMethod("exchangeParamsItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
                }

                var saved = new ConfigurationFile(configPath).AppSettings;
                Assert.Equal("/t2", saved["pda:T2"]);
                // Saving a new terminal table removes the keys of entries no longer in it.
                Assert.Null(saved["pda:OLD"]);
                // AppsManager is saved as the number "2".
                Assert.Equal("2", saved["ExchangeMode"]);
                Assert.Equal(id, saved["AppInstanceId"]);

                // A new window must read back every value that the dialog set.
                using (var again = new MainForm())
                {
                    Synchronizer engine = EngineOf(again);
                    Assert.Equal("/new", engine.DefaultFolder);
                    Assert.Equal(new[] { "T2" }, engine.TerminalFolders.Keys.Cast<string>());
                    Assert.Equal(AppInstanceMode.AppsManager, engine.ExchangeMode);
                    Assert.Equal(id, engine.AppInstance.Id);
                    Assert.False(engine.SustainArchive);
                    Assert.True(engine.NotDeleteDocs);
                    Assert.Equal("/doc[@done]", engine.DocDeletingCondition);
                    Assert.Equal(AndroidExchangeMode.ADB, engine.AndroidExchangeMode);
                }
            }
            finally
            {
                // Removes the installed database even when an assertion fails.
                Directory.Delete(database, true);
            }
        }
    }
}
