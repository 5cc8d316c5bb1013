/*
 * Moves the installed application to a new version. The launcher config is loaded first, and the
 * download runs only when the config's folder name differs from the new version name. The config
 * is then saved with the new folder name, and finally the current user's uninstall registry entry
 * gets the new DisplayVersion and DisplayName. If the download throws, neither the config nor the
 * registry changes. One shared instance is created on first access to Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utils.Launcher;

namespace Utils.Updater
{
    public class Updater
    {
        /// <summary>
        /// volatile makes the unlocked first check in Instance see the reference that was written
        /// inside the lock.
        /// </summary>
        static volatile Updater instance;
        static object syncRoot = new object();

        private Updater()
        {
        }

        public static Updater Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check keeps two threads that both passed the outer check from
                        // each creating an instance.
                        if (instance == null)
                            instance = new Updater();
                    }
                }

                return instance;
            }
        }

        public async Task Update(string appId, string deployUrl, string newVersionName)
        {
            Logger.Trace("Updater.Update: begin");
            var config = LauncherConfigLoader.LoadConfig();

            // This is case-sensitive ordinal string equality, so a name that differs only in
            // letter case still triggers a download.
            if (config.AppFolderName != newVersionName)
            {
                await Downloader.Instance.Download(deployUrl, newVersionName);
            }
            else
            {
                //уже скачана. пропускаем.
            }

            Logger.Trace("Updater.Update: updating config...");
            config.AppFolderName = newVersionName;
            config.Update();

            Logger.Trace("Updater.Update: updated");
            // This runs after the config is saved, so a missing registry key throws while the
            // config already names the new version.
            UpdateVersionInRegistry(appId, newVersionName);
            Logger.Trace("Updater.Update: end");
        }

        private void UpdateVersionInRegistry(string cleanAppGuid, string newVersionName)
        {
            Logger.Trace("Updater.UpdateVersionInRegistry begin");

            // For example, appId "abc" gives the key name "abc_is1".
            var keyName = string.Format("{0}_is1", cleanAppGuid);
            var wow6432NodeRegistryPath = string.Format("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0}", keyName);
            var systemRegistryPath = string.Format("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0}", keyName);

            var registryPath = wow6432NodeRegistryPath;
            // Both candidate paths are opened under HKEY_CURRENT_USER and are writable. The
            // Wow6432Node path is tried first.
            var myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryPath, true);

            if (myKey == null)
            {
                registryPath = systemRegistryPath;
                myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryPath, true);

                if (myKey == null)
                {
                    var message = string.Format("Updater.UpdateVersionInRegistry: can't find in registry: {0}{1}{2}{3}",
                        Environment.NewLine, wow6432NodeRegistryPath, Environment.NewLine, systemRegistryPath);
                    Logger.Error(message);
                    throw new InvalidOperationException(message);
                }
            }

            // The key is closed however the steps below end.
            using (myKey)
            {
                Logger.Trace("Updater.UpdateVersionInRegistry: registryPath is {0}", registryPath);
                var displayVersionKeyName = "DisplayVersion";
                var displayNameKeyName = "DisplayName";

                // A missing value gives null. A value that is not a string makes the cast throw.
                var displayVersion = (string)myKey.GetValue(displayVersionKeyName);
                var displayName = (string)myKey.GetValue(displayNameKeyName);

                Logger.Trace("Updater.UpdateVersionInRegistry: current displayVersion: {0}", displayVersion);
                Logger.Trace("Updater.UpdateVersionInRegistry: current displayName: {0}", displayName);

                var keyWord = "version";
                // Keeps everything through "version" plus one following character and appends the new
                // version. Example: "App version 1.2" with "1.3" gives "App version 1.3".
                // A missing name, or one without the word, is left as it is.
                var newDisplayName = displayName;
                // IndexOf is case-sensitive, so "Version" in the name does not match.
                var keyWordIndex = displayName == null ? -1 : displayName.IndexOf(keyWord);
                if (keyWordIndex >= 0)
                {
                    newDisplayName = displayName.Remove(keyWordIndex + keyWord.Length + 1);
                    newDisplayName += newVersionName;
                }

                Logger.Trace("Updater.UpdateVersionInRegistry: new displayVersion: {0}", newVersionName);
                Logger.Trace("Updater.UpdateVersionInRegistry: new displayName: {0}", newDisplayName);

                myKey.SetValue(displayVersionKeyName, newVersionName);
                // Without this check, a missing DisplayName would be written. With it, only
                // DisplayVersion is set.
                if (newDisplayName != null)
                {
                    myKey.SetValue(displayNameKeyName, newDisplayName);
                }
            }

            Logger.Trace("Updater.UpdateVersionInRegistry end");
        }
    }
}
