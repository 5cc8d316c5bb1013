/*
 * Describes the settings panel: a named group box hosting a supplied UserControl, a backup
 * destination with change and show-folder events, a backup period chosen from a supplied string
 * list, and an online backup link event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Container.SettingsControl
{
    interface ISettingsView
    {
        void SetCustomSettingsGroupBoxName(string name);

        void SetCustomSettingsControl(UserControl control);

        void SetBackupDestination(string backupDestination);

        event Action BackupDestinationChanged;

        event Action ShowBackupDirectory;

        string GetBackupDestination();

        void PopulateBackupPeriods(List<string> backupPeriod);

        void SetBackupPeriod(string selectedBackupPeriod);

        event Action BackupPeriodChanged;

        string GetBackupPeriod();

        event Action BackupOnlineLinkClicked;
    }
}
