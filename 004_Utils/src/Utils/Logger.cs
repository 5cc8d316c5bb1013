namespace Utils
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Writes time-stamped lines to a daily log file in the program's own log folder.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Taken by every write to the log folder, so a reader (LogUploader) can hold it to see a
        /// still folder.
        /// </summary>
        public static readonly object LockObject = new object();

        public static void Trace(string format, params object[] args)
        {
            Write("TRACE", format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        /// <summary>
        /// %APPDATA%\&lt;entry assembly name&gt;\Logs, created when missing; kept out of
        /// %LOCALAPPDATA%, where the settings migration looks for the newest 2.1 user.config.
        /// </summary>
        public static string GetFullLogDirectoryName()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string directory = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                entryAssembly.GetName().Name,
                "Logs");
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static void Write(string level, string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}",
                DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, level, message, Environment.NewLine);

            try
            {
                lock (LockObject)
                {
                    string fileName = Path.Combine(GetFullLogDirectoryName(), string.Format("log_{0:yyyy-MM-dd}.txt", DateTime.Now));
                    File.AppendAllText(fileName, line);
                }
            }
            catch (Exception)
            {
                // Logging never breaks the caller.
            }
        }
    }
}
