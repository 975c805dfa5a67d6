/*
 * Hooks AppDomain.AssemblyResolve so that an assembly the runtime can't find is looked for by
 * simple name in CommonFolder, first as .dll and then as .exe. Register adds the handler once.
 */
using System;
using System.IO;
using System.Reflection;

namespace Alnotor.Common
{
    /// <summary>
    /// Loads the assemblies that the runtime can't find from the platform's common assemblies
    /// folder (CommonApplicationData/Alnotor/Common).
    /// </summary>
    public static class AssemblyCommonPathResolver
    {
        private static bool registered;

        public static string CommonFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alnotor", "Common"); }
        }

        public static void Register()
        {
            if (registered)
                return;
            registered = true;
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            foreach (string extension in new[] { ".dll", ".exe" })
            {
                string path = Path.Combine(CommonFolder, name + extension);
                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }
            // Null leaves the load failing as it would have without the handler.
            return null;
        }
    }
}
