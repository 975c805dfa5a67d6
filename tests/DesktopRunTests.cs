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
    }
}
