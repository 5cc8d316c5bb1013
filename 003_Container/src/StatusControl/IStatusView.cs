/*
 * Describes the status panel, which receives the system status and preformatted size and
 * backup-time strings, raises RunNowRequired to start a run immediately, and can enable its
 * button.
 */
using System;

namespace Container.StatusControl
{
    interface IStatusView
    {
        void SetSystemStatusText(SystemStatusText systemStatus);

        void SetCompletedSizeTotal(string sizeText);

        void SetNextBackupText(string nextBackupText);

        void SetLastBackupText(string lastBackupText);

        void SetBackedOnTheLastRunSize(string sizeText);

        void SetFreeOnDiskSize(string sizeText);

        event Action RunNowRequired;

        void SetButtonEnabled(bool enabled);
    }
}
