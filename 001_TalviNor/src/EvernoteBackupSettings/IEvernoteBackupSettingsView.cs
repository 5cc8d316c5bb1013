/*
 * Defines the backup settings view: selected notebooks, backup formats (ENEX, HTML, PDF) and
 * backup type (incremental or full). Each has a getter, a setter and a change event.
 * PopulateNotebooks supplies the full notebook list separately from SetSelectedNotebooks.
 */
using System;
using System.Collections.Generic;

namespace TalviNor.EvernoteBackupSettings
{
    public enum BackupFormat { ENEX, HTML, PDF }
    public enum BackupType { Incremental, Full }

    public interface IEvernoteBackupSettingsView
    {
        List<Notebook> GetSelectedNotebooks();
        void PopulateNotebooks(List<Notebook> notebooks);
        void SetSelectedNotebooks(List<Notebook> notebooks);
        event Action SelectedNotebooksChanged;

        event Action BackupFormatsChanged;
        List<BackupFormat> GetBackupFormats();
        void SetBackupFormats(List<BackupFormat> backupFormats);

        event Action BackupTypeChanged;
        BackupType GetBackupType();
        void SetBackupType(BackupType backupType);
    }
}
