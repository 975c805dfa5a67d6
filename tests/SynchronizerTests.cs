/*
 * Tests that drive Synchronizer exchanges against a terminal simulated by a folder. The folder's
 * path is put in the ALNOTOR_TERMINAL environment variable, and the PC exchange folder is set
 * alongside it. xUnit makes a new instance for each test, so the constructor builds a fresh
 * temporary tree and Dispose clears the variable and deletes the tree. The Begin methods finish
 * asynchronously and report through WorkCompleted, which Complete waits for. Exchange calls the
 * exchange directly with a found terminal and skips the licence check that Synchronize runs. The
 * variable is process-wide, so these tests depend on the assembly-wide setting that turns off
 * parallel runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Alnotor.Licensing;
using Alnotor.ZalvaVik;
using Xunit;

namespace Alnotor.Tests
{
    /// <summary>
    /// The exchange as the window drives it: a terminal folder named by ALNOTOR_TERMINAL and a PC
    /// exchange folder, both made anew for each test.
    /// </summary>
    public class SynchronizerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string terminal, pc;
        private readonly Synchronizer synchronizer;

        public SynchronizerTests()
        {
            // The folder name doubles as the device id that the tests expect back.
            terminal = Path.Combine(root, "TSD-0042");
            pc = Path.Combine(root, "pc");
            // The terminal's Out folder holds documents waiting to be downloaded. In is created on
            // the terminal when files are uploaded.
            Directory.CreateDirectory(Path.Combine(terminal, "Out"));
            Directory.CreateDirectory(pc);
            Environment.SetEnvironmentVariable("ALNOTOR_TERMINAL", terminal);
            // The archive folders are placed under root so Dispose removes them too.
            synchronizer = new Synchronizer
            {
                DefaultFolder = pc,
                AndroidExchangeMode = AndroidExchangeMode.MTP,
                UploadArchiveFolder = Path.Combine(root, "archive-up"),
                DownloadArchiveFolder = Path.Combine(root, "archive-down")
            };
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ALNOTOR_TERMINAL", null);
            Directory.Delete(root, true);
        }

        internal static string StubsFolder
        {
            // The stubs folder is resolved four levels above the test binaries. The ADB test puts
            // it first on PATH.
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs")); }
        }

        private WorkCompleteInfo Complete(Action begin)
        {
            WorkCompleteInfo info = null;
            var done = new ManualResetEvent(false);
            // The handler captures the event arguments and releases the wait. It is added again on
            // each call and never removed.
            synchronizer.WorkCompleted += (s, e) => { info = e; done.Set(); };
            begin();
            // The wait gives up after 30 seconds. If the work has not completed by then, the
            // assert fails instead of hanging.
            Assert.True(done.WaitOne(30000));
            Assert.False(synchronizer.IsBusy);
            return info;
        }

        /// <summary>
        /// The exchange behind the licence check, with the terminal found as Run finds it.
        /// </summary>
        private void Exchange(string operation)
        {
            // The terminal is found the way Run finds it and is disposed once the exchange ends.
            using (Terminal found = Terminal.Find(synchronizer.AndroidExchangeMode, null))
                synchronizer.Exchange(operation, found);
        }

        [Fact]
        public void Synchronize_WithTerminal_StopsAtTheLicenceWithTheDeviceId()
        {
            // There is work in both directions, so the test can show that neither happens.
            File.WriteAllText(Path.Combine(terminal, "Out", "doc.xml"), "<doc/>");
            File.WriteAllText(Path.Combine(pc, "goods.txt"), "goods");

            var info = Complete(synchronizer.BeginSynchronize);
            Assert.Equal("Synchronize", info.Description);
            // The asynchronous run reports the licence failure as its Result, carrying the
            // terminal's device id.
            Assert.Equal("TSD-0042", Assert.IsType<MissingDeviceIdException>(info.Result).DeviceId);
            // The synchronous call throws the same exception.
            Assert.Equal("TSD-0042", Assert.Throws<MissingDeviceIdException>(() => synchronizer.Synchronize()).DeviceId);

            // Nothing has moved: the document stays on the terminal, and neither In nor the PC's
            // Out was created.
            Assert.True(File.Exists(Path.Combine(terminal, "Out", "doc.xml")));
            Assert.False(Directory.Exists(Path.Combine(terminal, "In")));
            Assert.False(Directory.Exists(Path.Combine(pc, "Out")));
        }

        [Fact]
        public void BeginGetTerminalId_ReportsTheIdAndNoTerminalFails()
        {
            var info = Complete(synchronizer.BeginGetTerminalId);
            Assert.Equal("GetTerminalId", info.Description);
            Assert.Equal("TSD-0042", info.Result);
            Assert.True(Terminal.DevicePresent);

            // Deleting the folder simulates unplugging the terminal. After that, a download
            // reports an IOException whose message is expected to contain "Терминал не подключен".
            Directory.Delete(terminal, true);
            Assert.False(Terminal.DevicePresent);
            info = Complete(synchronizer.BeginDownload);
            Assert.Equal("Download", info.Description);
            Assert.Contains("Терминал не подключен", Assert.IsType<IOException>(info.Result).Message);
        }

        [Fact]
        public void Upload_SendsThePcFolderOfTheTerminalAndArchivesIt()
        {
            string own = Path.Combine(root, "own");
            Directory.CreateDirectory(Path.Combine(own, "Out"));
            File.WriteAllText(Path.Combine(own, "goods.txt"), "goods");
            // The Out subfolder and the default PC folder's file are there to show that neither is
            // sent.
            File.WriteAllText(Path.Combine(own, "Out", "old.xml"), "<doc/>");
            File.WriteAllText(Path.Combine(pc, "other.txt"), "other");
            // The map takes the device id to its own PC folder, which then replaces DefaultFolder
            // for that terminal.
            synchronizer.SetTerminalFolders(new Hashtable { { "TSD-0042", own } });
            synchronizer.SustainArchive = true;

            Exchange("Upload");
            // Only the top-level file of the mapped folder reaches the terminal's In.
            Assert.Equal(new[] { "goods.txt" }, Directory.GetFiles(Path.Combine(terminal, "In")).Select(Path.GetFileName));
            Assert.Equal("goods", File.ReadAllText(Path.Combine(terminal, "In", "goods.txt")));
            // The archive copy can sit anywhere below the upload archive folder, so it is searched
            // for recursively.
            Assert.Equal("goods", File.ReadAllText(Directory.GetFiles(synchronizer.UploadArchiveFolder, "goods.txt", SearchOption.AllDirectories).Single()));
        }

        [Fact]
        public void Upload_SkipsWhatCantBeCopiedAndWarnsWithTheNames()
        {
            // A file named In blocks the creation of the In folder, so copying into it fails.
            File.WriteAllText(Path.Combine(terminal, "In"), "a file where the folder should be");
            File.WriteAllText(Path.Combine(pc, "goods.txt"), "goods");
            string shown = null;
            synchronizer.ShowMessageBox += (s, e) => shown = e.Message;

            // The failure is raised as a SyncWarning naming the skipped file. The same text is
            // also shown through ShowMessageBox.
            var warning = Assert.Throws<SyncWarning>(() => Exchange("Upload"));
            Assert.Contains("goods.txt", warning.Message);
            Assert.Equal(warning.Message, shown);
        }

        [Fact]
        public void Download_BringsDocumentsWithProgressAndRemovesThemFromTheTerminal()
        {
            File.WriteAllText(Path.Combine(terminal, "Out", "doc1.xml"), "<doc state='done'/>");
            File.WriteAllText(Path.Combine(terminal, "Out", "doc2.xml"), "<doc state='draft'/>");
            int started = 0, progress = 0;
            synchronizer.DownloadStarted += (s, e) => started++;
            synchronizer.DownloadProgressChanged += (s, e) => progress++;
            synchronizer.SustainArchive = true;

            // NotDeleteDocs leaves both documents on the terminal after they are copied.
            synchronizer.NotDeleteDocs = true;
            Exchange("Download");
            Assert.Equal(2, Directory.GetFiles(Path.Combine(terminal, "Out")).Length);
            Assert.Equal("<doc state='done'/>", File.ReadAllText(Path.Combine(pc, "Out", "doc1.xml")));
            // DownloadStarted is raised once for each document, and progress is reported at least
            // once for each.
            Assert.Equal(2, started);
            Assert.True(progress >= 2);
            Assert.Equal(2, Directory.GetFiles(synchronizer.DownloadArchiveFolder, "*.xml", SearchOption.AllDirectories).Length);

            synchronizer.NotDeleteDocs = false;
            // The XPath condition picks which downloaded documents are removed from the terminal.
            // Only doc1 has state='done', so only doc1 is removed and doc2 stays.
            synchronizer.DocDeletingCondition = "/doc[@state='done']";
            Exchange("Download");
            Assert.Equal(new[] { "doc2.xml" }, Directory.GetFiles(Path.Combine(terminal, "Out")).Select(Path.GetFileName));

            // With an empty condition, the remaining document is removed.
            synchronizer.DocDeletingCondition = "";
            Exchange("Download");
            Assert.Empty(Directory.GetFiles(Path.Combine(terminal, "Out")));
            Assert.False(synchronizer.IsDownloading);
        }

        [Fact]
        public void BrokenDocument_StopsTheExchange_AndMovedAsideTheRunGoesOn()
        {
            // A document that is not valid XML, next to two that are.
            File.WriteAllText(Path.Combine(terminal, "Out", "broken.xml"), "<doc");
            File.WriteAllText(Path.Combine(terminal, "Out", "doc1.xml"), "<doc><Id>1</Id></doc>");
            File.WriteAllText(Path.Combine(terminal, "Out", "doc2.xml"), "<doc><Id>2</Id></doc>");
            File.WriteAllText(Path.Combine(pc, "goods.txt"), "goods");
            synchronizer.DocDeletingCondition = "/doc[Id='2']";

            // The exception's SourceUri points at the copy in the PC's Out folder. This shows the
            // document is copied before it is parsed. The upload never starts, so the terminal
            // gets no In folder.
            var error = Assert.Throws<XmlException>(() => Exchange("Synchronize"));
            Assert.Equal(Path.Combine(pc, "Out", "broken.xml"), new Uri(error.SourceUri).LocalPath);
            Assert.False(Directory.Exists(Path.Combine(terminal, "In")));

            // The method takes the URI string from the exception. A missing path is passed to it
            // without any error being raised.
            synchronizer.SafeMoveToBrokenFilesFolder(error.SourceUri);
            synchronizer.SafeMoveToBrokenFilesFolder(Path.Combine(pc, "missing.xml"));
            // The broken-files folder is BrokenFiles under the PC folder.
            Assert.Equal(Path.Combine(pc, "BrokenFiles"), synchronizer.BrokenFilesFolderPath);
            Assert.Equal("<doc", File.ReadAllText(Path.Combine(pc, "BrokenFiles", "broken.xml")));

            // With the broken file moved aside, the run completes: goods are uploaded and both
            // documents arrive on the PC. Only doc2 matches the condition, so doc1 alone stays on
            // the terminal.
            Exchange("Synchronize");
            Assert.True(File.Exists(Path.Combine(terminal, "In", "goods.txt")));
            Assert.Equal(new[] { "doc1.xml", "doc2.xml" }, Directory.GetFiles(Path.Combine(pc, "Out")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "doc1.xml" }, Directory.GetFiles(Path.Combine(terminal, "Out")).Select(Path.GetFileName));
        }

        [Fact]
        public void AdbMode_ExchangesThroughTheAdbProgram()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            // The stubs folder is placed first, so its adb program is found before any other on
            // PATH.
            Environment.SetEnvironmentVariable("PATH", StubsFolder + Path.PathSeparator + path);
            try
            {
                synchronizer.AndroidExchangeMode = AndroidExchangeMode.ADB;
                // ADB reports that it is available while the terminal folder exists.
                Assert.True(synchronizer.IsAdbAvailaible());
                File.WriteAllText(Path.Combine(terminal, "Out", "doc.xml"), "<doc/>");
                File.WriteAllText(Path.Combine(pc, "goods.txt"), "goods");

                using (Terminal found = Terminal.Find(AndroidExchangeMode.ADB, null))
                {
                    Assert.IsType<AdbTerminal>(found);
                    synchronizer.Exchange("Synchronize", found);
                }
                Assert.Equal("<doc/>", File.ReadAllText(Path.Combine(pc, "Out", "doc.xml")));
                // The document is copied to the PC and removed from the terminal's Out, and the
                // goods file reaches the terminal's In.
                Assert.Empty(Directory.GetFiles(Path.Combine(terminal, "Out")));
                Assert.Equal("goods", File.ReadAllText(Path.Combine(terminal, "In", "goods.txt")));

                Directory.Delete(terminal, true);
                // Once the terminal folder is gone, ADB reports that it is unavailable.
                Assert.False(synchronizer.IsAdbAvailaible());
            }
            finally
            {
                // PATH is restored in finally, because it is process-wide.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
