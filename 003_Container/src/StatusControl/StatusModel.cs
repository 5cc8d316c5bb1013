/*
 * Gives the Status tab one place to read backup times, byte counts and disk space, and to learn of
 * backup events. The constructor subscribes to the controller and turns each controller event into
 * one or more parameterless events. It saves the event's data first, so handlers can read it back
 * through the properties. Times and byte counts live in ConfigProvider, and a missing value reads
 * as a default.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Utils;

namespace Container.StatusControl
{
    /// <summary>
    /// The Status tab's data: the backup times kept in the settings, the sizes of the backup
    /// folder and its disk, and the backup controller's events. Events arrive on the controller's
    /// threads.
    /// </summary>
    public class StatusModel
    {
        public event Action LastBackupAtChanged;
        public event Action NextBackupAtChanged;
        public event Action BackupOperationsAllowed;
        public event Action BackupOperationsDisallowed;
        public event Action BackupStarted;
        public event Action BackupCompletedSuccessfully;
        public event Action ErrorOccured;
        public event Action BackedBytesOnTheLastRunChanged;
        public event Action TotalBytesCompletedChanged;

        private BackupControllerBase backupController = null;
        /// <summary>
        /// Follows BackupSystemStarted and BackupSystemStopped. It is false until the controller
        /// first starts, and RunNowAsync does nothing while it is false.
        /// </summary>
        private bool backupOperationsAllowed = false;

        public StatusModel(BackupControllerBase backupController)
        {
            this.backupController = backupController;

            backupController.BackupSystemStarted += (o, e) => { backupOperationsAllowed = true; Raise(BackupOperationsAllowed); };
            backupController.BackupSystemStopped += (o, e) => { backupOperationsAllowed = false; Raise(BackupOperationsDisallowed); };
            backupController.BackupStarted += (o, e) => Raise(BackupStarted);
            backupController.BackupCompletedSuccessfully += (o, e) =>
            {
                // This is stored before the events fire, so a handler reading
                // BackedBytesOnTheLastRun sees this run's figure.
                ConfigProvider.Instance.BackedBytesOnTheLastRun = e.BackedBytesOnTheLastRun;
                Raise(BackedBytesOnTheLastRunChanged);
                Raise(TotalBytesCompletedChanged);
                Raise(BackupCompletedSuccessfully);
            };
            backupController.ErrorOccured += (o, e) =>
            {
                // Set before raising, so ErrorOccured handlers can read the message from
                // LastErrorText.
                LastErrorText = e.FriendlyMessage;
                Raise(ErrorOccured);
            };
        }

        /// <summary>
        /// DefaultDateTime.Value when no backup has been made.
        /// </summary>
        public DateTime LastBackupAt
        {
            get
            {
                return ConfigProvider.Instance.LastBackupAt_IsSet() ? ConfigProvider.Instance.LastBackupAt : DefaultDateTime.Value;
            }
            set
            {
                // Stored in the settings first and then LastBackupAtChanged fires, so listeners
                // read the new value.
                ConfigProvider.Instance.LastBackupAt = value;
                Raise(LastBackupAtChanged);
            }
        }

        /// <summary>
        /// DefaultDateTime.Value when nothing is scheduled, so the first backup is due at once.
        /// </summary>
        public DateTime NextBackupAt
        {
            get
            {
                return ConfigProvider.Instance.NextBackupAt_IsSet() ? ConfigProvider.Instance.NextBackupAt : DefaultDateTime.Value;
            }
            set
            {
                ConfigProvider.Instance.NextBackupAt = value;
                Raise(NextBackupAtChanged);
            }
        }

        public long BackedBytesOnTheLastRun
        {
            get
            {
                // Reads 0 until a backup has completed and stored its byte count.
                return ConfigProvider.Instance.BackedBytesOnTheLastRun_IsSet() ? ConfigProvider.Instance.BackedBytesOnTheLastRun : 0;
            }
        }

        /// <summary>
        /// Free bytes on the backup destination's disk, or -1 when unknown.
        /// </summary>
        public long BytesFreeOnDisk
        {
            get
            {
                try
                {
                    // With no destination set, GetBackupDestination returns null, GetPathRoot
                    // passes the null on and DriveInfo throws. The catch turns that into -1, and
                    // an unreachable drive ends the same way.
                    return new DriveInfo(Path.GetPathRoot(GetBackupDestination())).AvailableFreeSpace;
                }
                catch (Exception ex)
                {
                    Logger.Trace("StatusModel.BytesFreeOnDisk: {0}", ex.Message);
                    return -1;
                }
            }
        }

        public string LastErrorText { get; private set; }

        /// <summary>
        /// Bytes in the backup destination, or -1 when unknown.
        /// </summary>
        public async Task<long> GetTotalBytesCompletedAsync()
        {
            try
            {
                string backupDestination = GetBackupDestination();
                // Directory.Exists is false for a null or missing path, so an unset destination
                // returns -1 without walking any folder.
                if (Directory.Exists(backupDestination))
                {
                    return await SizeUtils.GetDirectorySizeAsync(backupDestination);
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("StatusModel.GetTotalBytesCompletedAsync: {0}", ex.Message);
            }

            return -1;
        }

        /// <summary>
        /// Runs a backup at once while the licence allows backups.
        /// </summary>
        public async Task RunNowAsync()
        {
            // While backups are disallowed, the returned task completes at once without running
            // anything.
            if (backupOperationsAllowed)
            {
                await backupController.RunBackupAsync();
            }
        }

        private static string GetBackupDestination()
        {
            return ConfigProvider.Instance.BackupDestination_IsSet() ? ConfigProvider.Instance.BackupDestination : null;
        }

        private static void Raise(Action handler)
        {
            // The event's delegate is copied into the parameter when Raise is called. It therefore
            // cannot become null between this check and the call, even if a handler unsubscribes
            // on another thread.
            if (handler != null)
            {
                handler();
            }
        }
    }
}
