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
            Assert.True(run.WaitForExit(60000));
            Assert.Equal(0, run.ExitCode);
        }
    }
}
