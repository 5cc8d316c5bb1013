/*
 * Exposes the backup period and backup destination, stored through ConfigProvider.Instance, and
 * fills in a default the first time each is read while unset. Reads and writes take one static
 * lock, so every SettingsModel instance serializes access. Setting either value raises its change
 * event inside the lock, and this includes the write a getter makes when it stores the default.
 */
using System;
using System.IO;
using System.Reflection;

namespace Container.SettingsControl
{
    public class SettingsModel
    {
        public event Action BackupPeriodChanged;
        public event Action BackupDestinationChanged;
        private SystemInfo sysInfo = null;

        public TimeSpan BackupPeriod
        {
            get
            {
                lock (locker)
                {
                    if (!ConfigProvider.Instance.BackupPeriod_IsSet())
                    {
                        // Assigning through the property stores the default and raises
                        // BackupPeriodChanged. The nested lock is re-entered by the same thread,
                        // which Monitor permits.
                        BackupPeriod = DefaultBackupPeriod;
                    }
                    return ConfigProvider.Instance.BackupPeriod;
                }
            }
            set
            {
                lock (locker)
                {
                    ConfigProvider.Instance.BackupPeriod = value;
                    RaiseEvent(BackupPeriodChanged);
                }
            }
        }

        /// <summary>
        /// Three days, used only when ConfigProvider reports the period as unset.
        /// </summary>
        private TimeSpan DefaultBackupPeriod = TimeSpan.FromDays(3);
        private string backupDirectoryPostfix = "Storage";
        public string BackupDestination
        {
            get
            {
                lock (locker)
                {
                    if (!ConfigProvider.Instance.BackupDestination_IsSet())
                    {
                        // As with the period, the default is saved and BackupDestinationChanged
                        // fires during this first read.
                        BackupDestination = GetDefaultBackupLocation();
                    }
                    return ConfigProvider.Instance.BackupDestination;
                }
            }
            set
            {
                lock (locker)
                {
                    ConfigProvider.Instance.BackupDestination = value;
                    RaiseEvent(BackupDestinationChanged);
                }
            }
        }

        public SettingsModel(SystemInfo sysInfo)
        {
            this.sysInfo = sysInfo;
        }

        /// <summary>
        /// Handlers run while the lock is held. Another thread touching either property blocks
        /// until they return.
        /// </summary>
        private void RaiseEvent(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private string GetDefaultBackupLocation()
        {
            string exeName = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // For an entry assembly App.exe, exeName is "App" and dirName is "App_Storage", which
            // gives a path like <profile>\App_Storage.
            string dirName = string.Format("{0}_{1}", exeName, backupDirectoryPostfix);
            return Path.Combine(userProfile, dirName);
        }

        public string GetBackupToCloudLink()
        {
            return sysInfo.BackupToCloudLink;
        }

        /// <summary>
        /// The lock is static, so it is shared by all instances rather than kept per object.
        /// </summary>
        private static object locker = new object();
    }
}
