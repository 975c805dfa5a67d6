using System;
using System.IO;
using System.Text;

namespace Alnotor.Common
{
    /// <summary>
    /// The platform's text log: one line per entry, written to the log file and, when set, to
    /// SecondFilePath as well.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Levels from the most detailed to the most important; a log writes its own level and
        /// those above it.
        /// </summary>
        public enum LogType { Debug, Detail, Info, Warning, Error }

        private static readonly object sync = new object();
        private static string filePath;
        private static LogType level = LogType.Debug;
        private static bool toConsole;

        public static bool IsInitialized { get { return filePath != null; } }

        public static string SecondFilePath { get; set; }

        /// <summary>
        /// Starts logging into fileName at every level; append false starts the file anew.
        /// </summary>
        public static void Initialize(string fileName, bool append)
        {
            Initialize(fileName, append, LogType.Debug.ToString(), false);
        }

        /// <summary>
        /// Starts logging into fileName from the given level up (a level name, Debug when it
        /// names none); toConsole also writes each line to the console.
        /// </summary>
        public static void Initialize(string fileName, bool append, string logLevel, bool toConsole)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                if (!append)
                    File.WriteAllText(fileName, "");
                LogType parsed;
                level = Enum.TryParse(logLevel, true, out parsed) ? parsed : LogType.Debug;
                Log.toConsole = toConsole;
                filePath = fileName;
            }
        }

        public static void Write(string message)
        {
            Write(message, LogType.Info);
        }

        public static void Write(Exception e)
        {
            Write(e, LogType.Error);
        }

        public static void Write(string message, Exception e)
        {
            Write(message + Environment.NewLine + e, LogType.Error);
        }

        public static void Write(Exception e, LogType type)
        {
            Write(e == null ? "" : e.ToString(), type);
        }

        /// <summary>
        /// Writes one line when the log is initialized and the type reaches its level; a file
        /// that can't be written is skipped.
        /// </summary>
        public static void Write(string message, LogType type)
        {
            lock (sync)
            {
                if (filePath == null || type < level)
                    return;
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, type, message, Environment.NewLine);
                foreach (string path in new[] { filePath, SecondFilePath })
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(path))
                            File.AppendAllText(path, line, Encoding.UTF8);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
                if (toConsole)
                    Console.Write(line);
            }
        }
    }
}
