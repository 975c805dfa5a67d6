namespace DesktopRun
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Desktop run
    /// </summary>
    public class MainClass
    {
        /// <summary>
        /// Main
        /// </summary>
        /// <param name="args">arguments</param>
        /// <returns>Exit code</returns>
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                // CodeBase is a file URI, so LocalPath turns it back into a filesystem path before
                // the folder is taken.
                Uri uri = new Uri(Assembly.GetExecutingAssembly().CodeBase);
                string executableFolder = Path.GetDirectoryName(uri.LocalPath);

                string desktopMain = Path.Combine(executableFolder, "Alnotor.ZalvaVik.DesktopMain.exe");

                ProcessStartInfo psi = new ProcessStartInfo(desktopMain);
                // Each argument is quoted, with its quotes and the backslashes before them
                // escaped, so that one holding spaces reaches the application whole.
                psi.Arguments = string.Join(" ", Array.ConvertAll(args, arg => "\"" + Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\""));

                // The launcher does not wait, so 0 means only that the application started, not
                // how it ended.
                Process.Start(psi);
            }
            catch
            {
                // Any failure, including a missing executable, yields 500.
                return 500;
            }

            return 0;
        }
    }
}
