using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace Container
{
    /// <summary>
    /// Drives the backup loop: subclasses supply how to back up and which file is oldest, while
    /// this class schedules runs, retries after failures, trims old backups and raises status
    /// events.
    /// </summary>
    public abstract class BackupControllerBase
    {
        /// <summary>
        /// The settingsModel.
        /// </summary>
        protected SettingsControl.SettingsModel settingsModel = null;

        /// <summary>
        /// The statusModel.
        /// </summary>
        protected StatusControl.StatusModel statusModel = null;

        /// <summary>
        /// The errorAttemptTimeSpan.
        /// </summary>
        private TimeSpan errorAttemptTimeSpan = TimeSpan.FromMinutes(1);

        /// <summary>
        /// A boolean value determining whether the backup operations are allowed.
        /// </summary>
        private bool isBackupOperationsAllowed = false;

        /// <summary>
        /// The cancellationTokenSource.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// The backupExceptionTranslator.
        /// </summary>
        private BackupExceptionTranslator backupExceptionTranslator = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupControllerBase" /> class.
        /// </summary>
        public BackupControllerBase(BackupExceptionDetector customExceptionDetector)
        {
            // Custom detector is wrapped so failures can be turned into friendly messages before
            // being reported.
            backupExceptionTranslator = new BackupExceptionTranslator(customExceptionDetector);
        }

        internal event EventHandler BackupSystemStarted;

        internal event EventHandler BackupSystemStopped;

        internal event EventHandler BackupStarted;

        /// <summary>
        /// A BackupCompletedSuccessfully event handler.
        /// </summary>
        internal event EventHandler<BackupCompletedSuccessfullyEventArgs> BackupCompletedSuccessfully;

        /// <summary>
        /// An ErrorOccured event handler.
        /// </summary>
        internal event EventHandler<ErrorEventArgs2> ErrorOccured;

        /// <summary>
        /// This method should have implementation defining the backup operations.
        /// </summary>
        public abstract Task MakeBackupAsync();

        /// <summary>
        /// This method should return a path to the oldest backup file.
        /// It is needed to remove the file if necessary.
        /// </summary>
        public abstract string GetOldestBackupFile();

        /// <summary>
        /// The path whose name is a time stamp in nameFormat, earliest first; empty string when no
        /// name is one. Paths with other names are not backups and are never returned.
        /// </summary>
        protected static string GetOldestBackupByName(IEnumerable<string> paths, string nameFormat)
        {
            string result = string.Empty;
            DateTime oldestBackupAt = DateTime.MaxValue;

            foreach (string path in paths)
            {
                DateTime backupAt;
                if (DateTime.TryParseExact(System.IO.Path.GetFileName(path), nameFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out backupAt)
                    && backupAt < oldestBackupAt)
                {
                    oldestBackupAt = backupAt;
                    result = path;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the settings model.
        /// </summary>
        /// <param name="model">The model.</param>
        public void SetSettingsModel(SettingsControl.SettingsModel model)
        {
            settingsModel = model;
        }

        /// <summary>
        /// Sets the status model.
        /// </summary>
        /// <param name="model">The model.</param>
        public void SetStatusModel(StatusControl.StatusModel model)
        {
            statusModel = model;
        }

        public void StartBackupOperations()
        {
            Logger.Trace("BackupController.StartBackupOperations begin");

            // Guards against starting a second polling loop; a start after a stop gets a fresh
            // token source, since the stop cancelled the old one.
            if (!isBackupOperationsAllowed)
            {
                isBackupOperationsAllowed = true;

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource = new CancellationTokenSource();
                }

                RaiseEvent(BackupSystemStarted);

                // The loop runs on a pool thread and is not awaited, so events raised from it
                // arrive off the UI thread; Windows Forms handlers must marshal back themselves.
                Task.Run(async () => await ProcessDataAsync(cancellationTokenSource.Token));
            }
            else
            {
                Logger.Trace("BackupController.StartBackupOperations backup operations are already allowed");
            }

            Logger.Trace("BackupController.StartBackupOperations end");
        }

        public void StopBackupOperationsDueInvalidLicense(string reason)
        {
            Logger.Trace("BackupController.StopBackupOperations begin");

            if (isBackupOperationsAllowed)
            {
                isBackupOperationsAllowed = false;
                // Cancelling only ends the polling loop at its next delay; a backup already in
                // progress runs to completion.
                if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource.Cancel();
                }
            }
            else
            {
                Logger.Trace("BackupController.StopBackupOperations backup operations are already stopped");
            }

            // The error and stopped events are raised even when operations were already stopped,
            // so listeners may see them repeatedly.
            RaiseError(reason);
            RaiseEvent(BackupSystemStopped);

            Logger.Trace("BackupController.StopBackupOperations end");
        }

        #region private methods

        /// <summary>
        /// Prepares this instance.
        /// </summary>
        private void Prepare()
        {
            Logger.Trace("BackupControllerBase.Prepare: BackupDestinationDirectory: {0}", settingsModel.BackupDestination);
            Logger.Trace("BackupControllerBase.Prepare: BackupPeriod: {0}", settingsModel.BackupPeriod);
            Logger.Trace("BackupControllerBase.Prepare: NextBackupAt: {0}", statusModel.NextBackupAt);
            Logger.Trace("BackupControllerBase.Prepare: LastBackupAt: {0}", statusModel.LastBackupAt);
        }

        /// <summary>
        /// Gets the backup directory size in megabytes async.
        /// </summary>
        public async Task<int> GetTotalBackupDirectorySizeMbsAsync()
        {
            // Returns -1 when the destination does not exist, so callers must treat negative as
            // unknown rather than empty.
            int result = -1;

            if (System.IO.Directory.Exists(settingsModel.BackupDestination))
            {
                long backupDirectorySize = await SizeUtils.GetDirectorySizeAsync(settingsModel.BackupDestination);
                // Integer division truncates: 1,572,864 bytes (1.5 MB) gives 1.
                result = (int)(backupDirectorySize / 1048576);
            }

            return result;
        }

        /// <summary>
        /// Executes BackupData.
        /// </summary>
        public async Task RunBackupAsync()
        {
            DateTime currentBackupStartedAt = DateTime.Now;
            DateTime nextBackupAt = DefaultDateTime.Value;

            try
            {
                Logger.Trace("BackupControllerBase.RunBackupAsync backing up begin");

                RaiseEvent(BackupStarted);

                // Computed from the start time, not the finish, so a run longer than the period
                // leaves the next backup already due when the loop next checks.
                nextBackupAt = currentBackupStartedAt + settingsModel.BackupPeriod;

                if (!System.IO.Directory.Exists(settingsModel.BackupDestination))
                {
                    Logger.Trace("BackupControllerBase.RunBackupAsync: creating BackupLocation");
                    System.IO.Directory.CreateDirectory(settingsModel.BackupDestination);
                }

                // delete oldest backup by drive space and backup directory size rates
                await DeleteOldestBackupIfNecessary();

                // get backup directory size before backup
                long totalBytesBeforeBackup = await SizeUtils.GetDirectorySizeAsync(settingsModel.BackupDestination);

                DateTime startTime = DateTime.Now;

                Logger.Trace("BackupControllerBase.RunBackupAsync: totalBytesBeforeBackup: {0} ({1})", totalBytesBeforeBackup,
                    SizeUtils.SizeSuffix(totalBytesBeforeBackup));

                // doing backing up
                await MakeBackupAsync();

                // get backup directory size after backup
                long totalBytesAfterBackup = await SizeUtils.GetDirectorySizeAsync(settingsModel.BackupDestination);
                // calculate size of backed up bytes on the last run
                long bytesBackedOnTheLastRun = totalBytesAfterBackup - totalBytesBeforeBackup;

                Logger.Trace("BackupControllerBase.RunBackupAsync: totalBytesAfterBackup: {0} ({1}); bytesBackedOnTheLastRun: {2} ({3})",
                    totalBytesAfterBackup,
                    SizeUtils.SizeSuffix(totalBytesAfterBackup),
                    bytesBackedOnTheLastRun,
                    SizeUtils.SizeSuffix(bytesBackedOnTheLastRun));
                Logger.Trace("BackupControllerBase.RunBackupAsync: execution time: " + (DateTime.Now - startTime).ToString(@"hh\:mm\:ss"));

                // remember the last time of success file saving 
                statusModel.LastBackupAt = currentBackupStartedAt;

                SetNextBackupAt(nextBackupAt);

                BackupCompletedSuccessfullyEventArgs args = new BackupCompletedSuccessfullyEventArgs(bytesBackedOnTheLastRun);

                RaiseBackupCompletedSuccessfullyEvent(BackupCompletedSuccessfully, args);

                Logger.Trace("BackupControllerBase.RunBackupAsync backup completed successfully");
            }
            catch (Exception ex)
            {
                // Reporting itself is guarded so a throwing error handler cannot escape into the
                // polling loop and kill it.
                try
                {
                    Logger.Error("BackupControllerBase.RunBackupAsync exception: {0}", ex.Message);
                    Logger.Error("BackupControllerBase.RunBackupAsync {0}", ex.StackTrace);
                    Logger.Error("BackupControllerBase.RunBackupAsync {0}", ex.ToString());

                    string friendlyErrorMessage = string.Empty;

                    if (backupExceptionTranslator.TryTranslate(ex, out friendlyErrorMessage))
                    {
                        RaiseError(friendlyErrorMessage);
                    }
                    else
                    {
                        RaiseError(ex.Message);
                    }

                    // Failures retry one minute from now instead of waiting a full backup period.
                    nextBackupAt = DateTime.Now + errorAttemptTimeSpan;
                    SetNextBackupAt(nextBackupAt);
                }
                catch (Exception exx)
                {
                    Logger.Error("BackupControllerBase.RunBackupAsync exception in catch: {0}", exx.ToString());
                }
            }
        }

        /// <summary>
        /// Processes the data async.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        private async Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            Logger.Trace("BackupControllerBase.ProcessDataAsync begin");

            while (true)
            {
                try
                {
                    // Checked once a second; with the default next-backup time a backup is
                    // expected to start on the first pass.
                    if (statusModel.NextBackupAt < DateTime.Now)
                    {
                        await RunBackupAsync();
                    }

                    await Task.Delay(1 * 1000, cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    // Only cancellation leaves the loop; RunBackupAsync swallows its own failures,
                    // so other exceptions here would come from the status model.
                    break;
                }
            }

            Logger.Trace("BackupControllerBase.ProcessDataAsync end");
        }

        /// <summary>
        /// Sets the NextBackupAt.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        private void SetNextBackupAt(DateTime timestamp)
        {
            statusModel.NextBackupAt = timestamp;
            Logger.Trace("BackupControllerBase.SetNextBackupAt set next backup at: {0}", timestamp);
        }

        /// <summary>
        /// Deletes the oldest backup if necessary.
        /// </summary>
        private async Task DeleteOldestBackupIfNecessary()
        {
            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary begin");

            // Backup directory size shouldn't be greater than 1/3 of the total disk size:
            // total disk size / backup directory size shouldn't be less than 3
            double rate = 3d;

            string backupDirectory = settingsModel.BackupDestination;

            // getting drive name
            string driveName = System.IO.Path.GetPathRoot(backupDirectory);

            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary driveName: {0}", driveName);

            // getting drive total size
            long totalDiskSize = SizeUtils.GetTotalDiskSize(driveName);

            // A negative total size is taken to mean the drive could not be read, and trimming is
            // skipped entirely.
            if (totalDiskSize >= 0)
            {
                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary totalDiskSize: {0} ({1})", totalDiskSize, SizeUtils.SizeSuffix(totalDiskSize));
                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary backupDirectory: {0}", backupDirectory);

                // Repeats until the ratio is met, no oldest file is returned, or a delete fails; a
                // subclass that keeps returning the same undeletable path would not end the loop
                // unless Delete throws.
                do
                {
                    // getting backup directory size
                    long backupDirectorySize = await SizeUtils.GetDirectorySizeAsync(backupDirectory);

                    Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary backupDirectory size: {0} ({1})", backupDirectorySize,
                        SizeUtils.SizeSuffix(backupDirectorySize));

                    // calculating rate
                    double currentRate = totalDiskSize / (double)backupDirectorySize;
                    Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary currentRate: {0}", currentRate);

                    if (currentRate < rate)
                    {
                        Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary removing oldest backup file");

                        // the storage rate is less than permited so trying to find and delete the oldest backup. 
                        string oldestBackupFile = GetOldestBackupFile();

                        if (!string.IsNullOrEmpty(oldestBackupFile))
                        {
                            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary oldest file: {0}", oldestBackupFile);

                            try
                            {
                                // A backup may be a folder (with its contents) or a single file.
                                if (System.IO.Directory.Exists(oldestBackupFile))
                                {
                                    System.IO.Directory.Delete(oldestBackupFile, true);
                                }
                                else
                                {
                                    System.IO.File.Delete(oldestBackupFile);
                                }

                                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary done", oldestBackupFile);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.Message);
                                Logger.Error(ex.StackTrace);
                                // Stop trimming on the first failed delete rather than retrying
                                // the same file forever.
                                break;
                            }
                        }
                        else
                        {
                            Logger.Warn("BackupControllerBase.DeleteOldestBackupIfNecessary no oldest file.");
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                } while (true);
            }

            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary end");
        }

        #region event raising

        /// <summary>
        /// Raises an EventHandler event.
        /// </summary>
        /// <param name="eventHandler">The handler.</param>
        private void RaiseEvent(EventHandler eventHandler)
        {
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises an EventHandler event.
        /// </summary>
        /// <param name="eventHandler">The handler.</param>
        /// <param name="args">The args.</param>
        private void RaiseBackupCompletedSuccessfullyEvent(EventHandler<BackupCompletedSuccessfullyEventArgs> eventHandler,
            BackupCompletedSuccessfullyEventArgs args)
        {
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }

        /// <summary>
        /// Raises the error event.
        /// </summary>
        /// <param name="friendlyMessage">The friendlyMessage.</param>
        private void RaiseError(string friendlyMessage)
        {
            // Copied to a local so a handler removed on another thread between the null check and
            // the call cannot cause a null reference.
            var handler = ErrorOccured;

            if (handler != null)
            {
                var args = new ErrorEventArgs2();
                args.FriendlyMessage = friendlyMessage;
                handler(this, args);
            }
            else
            {
                Logger.Error("BackupControllerBase.RaiseError warning: handler is null.");
            }
        }

        #endregion

        #endregion
    }
}
