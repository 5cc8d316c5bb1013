namespace Utils.Launcher
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// The launcher's config: which version folder, beside the running version's folder, the
    /// launcher starts.
    /// </summary>
    public class LauncherConfig
    {
        public string AppFolderName { get; set; }

        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// Saves the config back to the file it was loaded from.
        /// </summary>
        public void Update()
        {
            using (var stream = File.Create(FileName))
            {
                new XmlSerializer(typeof(LauncherConfig)).Serialize(stream, this);
            }
        }
    }

    public static class LauncherConfigLoader
    {
        public const string ConfigFileName = "launcher.config";

        /// <summary>
        /// The config file sits in the folder above the running version's folder.
        /// </summary>
        public static string GetConfigFileName()
        {
            var applicationDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            return Path.Combine(applicationDirectory.Parent.FullName, ConfigFileName);
        }

        /// <summary>
        /// Throws Launcher.ConfigFileMissingException when the file is not there.
        /// </summary>
        public static LauncherConfig LoadConfig()
        {
            string fileName = GetConfigFileName();
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    var config = (LauncherConfig)new XmlSerializer(typeof(LauncherConfig)).Deserialize(stream);
                    config.FileName = fileName;
                    return config;
                }
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                throw new global::Launcher.ConfigFileMissingException(
                    string.Format("The launcher's config file {0} is missing.", fileName), ex);
            }
        }
    }
}
