/*
 * Turns backup model events into status text, times and sizes on the status view, and passes the
 * view's Run Now request to the model. The constructor subscribes to every model event first. It
 * then starts a background loop that refreshes all fields at once and again every ten minutes, so
 * the display updates even when no event fires. The loop, and possibly model events, call in from
 * threads other than the UI thread, so the view's setters marshal through Invoke. Each handler
 * that sets a status message also sets the Run Now button's enabled state.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using Utils;
using Humanizer;
using JoeBlogs;

namespace Container.StatusControl
{
    class StatusPresenter
    {
        #region Members

        StatusModel model = null;
        IStatusView view = null;

        #endregion

        #region Construction

        public StatusPresenter(StatusModel statusModel, IStatusView concreteView)
        {
            view = concreteView;
            model = statusModel;

            model.LastBackupAtChanged += new Action(model_LastBackupAtChanged);
            model.NextBackupAtChanged += new Action(model_NextBackupAtChanged);
            model.BackupOperationsAllowed += new Action(model_BackupOperationsAllowed);
            model.BackupOperationsDisallowed += new Action(Model_BackupOperationsDisallowed);
            model.BackupCompletedSuccessfully += new Action(model_BackupCompletedSuccessfully);
            model.BackupStarted += new Action(model_BackupStarted);
            model.ErrorOccured += new Action(model_ErrorOccured);
            model.BackedBytesOnTheLastRunChanged += new Action(model_BackedBytesOnTheLastRunChanged);
            model.TotalBytesCompletedChanged += new Action(model_TotalBytesCompletedChangedAsync);
            view.RunNowRequired += new Action(view_RunNowRequired);
            // Task.Run puts the loop on the thread pool, so the constructor returns at once. The
            // returned task is not kept, so nothing here awaits or cancels it.
            Task.Run(async () =>
            {
                await RefreshViewRepeatedly();
            });
        }

        /// <summary>
        /// Refreshes every field, then waits ten minutes (600000 ms). Only a TaskCanceledException
        /// ends the loop; any other exception is logged and the refresh is tried again after the wait.
        /// </summary>
        async Task RefreshViewRepeatedly()
        {
            while (true)
            {
                try
                {
                    await RefreshViewAsync();                  
                    await Task.Delay(600000);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    Logger.Error("StatusPresenter.RefreshViewRepeatedly: {0}", ex.ToString());
                    await Task.Delay(600000);
                }
            }
        }

        #endregion

        #region Interface Callbacks

        /// <summary>
        /// Disables the button while the run is awaited and enables it again when RunNowAsync
        /// finishes. Model events raised during the run, such as BackupStarted, may set the button
        /// state in between.
        /// </summary>
        async void view_RunNowRequired()
        {
            view.SetButtonEnabled(false);
            await model.RunNowAsync();
            view.SetButtonEnabled(true);
        }

        async void model_TotalBytesCompletedChangedAsync()
        {
            await RefreshCompletedAsync();            
        }

        void model_BackedBytesOnTheLastRunChanged()
        {
            RefreshCompletedOnTheLastRun();
        }

        void model_ErrorOccured()
        {           
            SystemStatusText sst = new SystemStatusText(model.LastErrorText, 
                SystemStatusText.SystemStatusType.Error);
            
            SetSystemStatusTextWithDotAtTheEnd(sst);
            view.SetButtonEnabled(true);
        }

        void model_BackupOperationsAllowed()
        {
            SystemStatusText sst = new SystemStatusText("Waiting for the next backup",
                SystemStatusText.SystemStatusType.OK);
            SetSystemStatusTextWithDotAtTheEnd(sst);
            view.SetButtonEnabled(true);
        }

        void Model_BackupOperationsDisallowed()
        {
            view.SetButtonEnabled(false);
        }

        void model_BackupStarted()
        {
            SystemStatusText sst = new SystemStatusText("Backup in progress...",
                SystemStatusText.SystemStatusType.OK);
            SetSystemStatusTextWithDotAtTheEnd(sst);
            view.SetButtonEnabled(false);
        }

        void model_BackupCompletedSuccessfully()
        {
            SystemStatusText sst = new SystemStatusText("Backup complete. Waiting for the next backup",
                SystemStatusText.SystemStatusType.OK);
            SetSystemStatusTextWithDotAtTheEnd(sst);
            view.SetButtonEnabled(true);
        }

        void model_NextBackupAtChanged()
        {
            RefreshNextBackupAt();
        }

        void model_LastBackupAtChanged()
        {
            RefreshLastBackupAt();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends a period only when one is missing. "Backup in progress..." is left as it is,
        /// while "Waiting for the next backup" gains a final period. The passed object is changed
        /// in place through its settable Text.
        /// </summary>
        void SetSystemStatusTextWithDotAtTheEnd(SystemStatusText sst)
        {
            if (!sst.Text.EndsWith("."))
            {
                sst.Text += ".";
            }

            view.SetSystemStatusText(sst);
        }

        /// <summary>
        /// The synchronous fields are set first and the awaited total comes last, so a slow lookup
        /// there does not hold back the other labels. An exception here reaches
        /// RefreshViewRepeatedly, which logs it.
        /// </summary>
        async Task RefreshViewAsync()
        {
            RefreshLastBackupAt();
            RefreshNextBackupAt();
            RefreshCompletedOnTheLastRun();
            RefreshBytesFreeOnDisk();
            await RefreshCompletedAsync();                   
        }

        void RefreshCompletedOnTheLastRun()
        {
            string text = string.Format("{0} backed up on the last run", model.BackedBytesOnTheLastRun.SizeSuffix());
            view.SetBackedOnTheLastRunSize(text);
        }

        void RefreshBytesFreeOnDisk()
        {
            long bytesFreeOnDisk = model.BytesFreeOnDisk;

            string text = string.Empty;

            // -1 is the model's marker for unknown free space, so it is shown as text instead of a
            // size.
            if (bytesFreeOnDisk == -1)
            {
                text = "unknown free space on the disk";
            }
            else
            {
                text = string.Format("{0} free space on the disk", bytesFreeOnDisk.SizeSuffix());
            }

            view.SetFreeOnDiskSize(text);
        }

        async Task RefreshCompletedAsync()
        {
            long totalBytes = await model.GetTotalBytesCompletedAsync();
            // -1 from the model means the total could not be obtained.
            if (totalBytes != -1)
            {
                view.SetCompletedSizeTotal(totalBytes.SizeSuffix());
            }
            else
            {
                view.SetCompletedSizeTotal("not available");
            }
        }

        void RefreshNextBackupAt()
        {
            string text = string.Empty;

            // A value equal to DefaultDateTime.Value means no next backup is set.
            if (model.NextBackupAt == DefaultDateTime.Value)
            {
                text = "not available";
            }
            else
            {
                // Humanizer gives relative wording. Passing false treats the time as local, null
                // compares it against now, and the culture fixes the wording to US English.
                text = model.NextBackupAt.Humanize(false, null, new CultureInfo("en-US"));
            }

            view.SetNextBackupText(text);
        }

        void RefreshLastBackupAt()
        {
            string text = string.Empty;

            // The DefaultDateTime.Value marker means no backup has run yet, shown as "not
            // performed".
            if (model.LastBackupAt == DefaultDateTime.Value)
            {
                text = "not performed";
            }
            else
            {
                text = string.Format("{0}", model.LastBackupAt.Humanize(false, null, new CultureInfo("en-US")));
            }

            view.SetLastBackupText(text);
        }

        #endregion
    }
}
