/*
 * Checks the DesktopRun launcher three ways. The private static Main is called directly in the
 * test folder, where Alnotor.ZalvaVik.DesktopMain.exe is missing, and must return 500.
 * DesktopRun.exe is run under mono from the build folder beside the real DesktopMain and must exit
 * with 0. DesktopMain is replaced by a shell script that records its arguments, to prove that an
 * argument with a space arrives whole.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Alnotor.Tests
{
    public class DesktopRunTests
    {
        [Fact]
        public void Main_Returns500_WhenDesktopMainIsMissingBesideIt()
        {
            // The test folder holds DesktopRun.exe but no Alnotor.ZalvaVik.DesktopMain.exe.
            var main = typeof(DesktopRun.MainClass).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(500, main.Invoke(null, new object[] { new[] { "/id", "x" } }));
        }

        [Fact]
        public void DesktopRun_Exits0_WhenItStartsDesktopMainBesideIt()
        {
            // The shared output folder of DesktopRun.exe and Alnotor.ZalvaVik.DesktopMain.exe.
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../bin/Desktop"));
            Assert.True(File.Exists(Path.Combine(folder, "Alnotor.ZalvaVik.DesktopMain.exe")));
            var run = Process.Start(new ProcessStartInfo("mono", "DesktopRun.exe /id x") { WorkingDirectory = folder, UseShellExecute = false });
            // A launcher that hangs fails the test after 60 s instead of blocking it.
            Assert.True(run.WaitForExit(60000));
            Assert.Equal(0, run.ExitCode);
        }

        [Fact]
        public void DesktopRun_HandsEachArgumentWhole_ToDesktopMain()
        {
            // A copy of DesktopRun.exe beside a DesktopMain that writes down the arguments it gets.
            string folder = Path.Combine(Path.GetTempPath(), "desktoprun test");
            string got = Path.Combine(folder, "args.txt");
            Directory.CreateDirectory(folder);
            // Clears any earlier run's file, so the poll below can't pass on old output.
            File.Delete(got);
            File.Copy(typeof(DesktopRun.MainClass).Assembly.Location, Path.Combine(folder, "DesktopRun.exe"), true);
            string desktopMain = Path.Combine(folder, "Alnotor.ZalvaVik.DesktopMain.exe");
            // printf writes one argument per line; writing args.new and then renaming it means
            // args.txt only ever appears complete.
            File.WriteAllText(desktopMain, "#!/bin/sh\ncd \"$(dirname \"$0\")\" && printf '%s\\n' \"$@\" > args.new && mv args.new args.txt\n");
            Process.Start("chmod", "+x \"" + desktopMain + "\"").WaitForExit();

            // The path is quoted so that mono hands DesktopRun one argument holding a space.
            var run = Process.Start(new ProcessStartInfo("mono", "DesktopRun.exe /file \"/tmp/My Docs/order.xml\"") { WorkingDirectory = folder, UseShellExecute = false });
            Assert.True(run.WaitForExit(60000));
            Assert.Equal(0, run.ExitCode);
            // The script can finish after DesktopRun exits, so this waits up to 100 × 100 ms = 10
            // s for the file.
            for (int i = 0; i < 100 && !File.Exists(got); i++)
                System.Threading.Thread.Sleep(100);
            // Two lines, not three, show that the spaced path was passed as a single argument.
            Assert.Equal(new[] { "/file", "/tmp/My Docs/order.xml" }, File.ReadAllLines(got));
        }
    }
}
