/*
 * Shows Evernote backup settings as a WinForms user control behind IEvernoteBackupSettingsView: a
 * checked list of notebooks and two radio buttons for the backup type. Callers fill and read the
 * notebook list through PopulateNotebooks, SetSelectedNotebooks and GetSelectedNotebooks, which
 * run their work on the UI thread through Invoke, so they can be called from other threads.
 * Changes made in the control come back out as the SelectedNotebooksChanged and BackupTypeChanged
 * events. GetBackupFormats returns ENEX alone, whatever the control shows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalviNor.EvernoteBackupSettings
{
    public partial class EvernoteBackupSettingsView : UserControl, IEvernoteBackupSettingsView
    {
        public EvernoteBackupSettingsView()
        {
            InitializeComponent();

            // Handlers are attached only after InitializeComponent, because the controls are null
            // until it has run.
            notebooksToBackupCheckedListBox.ItemCheck +=
                notebooksToBackupCheckedListBox_ItemCheck;

            fullBackupTypeRadioButton.CheckedChanged += fullBackupTypeRadioButton_CheckedChanged;
            IncrementalRadioButton.CheckedChanged += IncrementalRadioButton_CheckedChanged;
        }

        private void notebooksToBackupCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck comes before the new state is applied (by click or by the space key), so
            // the change is raised once it is in place.
            BeginInvoke(new Action(() => RaiseEvent(SelectedNotebooksChanged)));
        }

        public void PopulateNotebooks(List<Notebook> notebooks)
        {
            Invoke(new Action(() =>
            {
                notebooksToBackupCheckedListBox.DisplayMember = "SystemName";
                notebooksToBackupCheckedListBox.ValueMember = "ID";

                // Clearing also drops every check mark, so SetSelectedNotebooks has to run after
                // this call, not before it.
                notebooksToBackupCheckedListBox.Items.Clear();

                notebooksToBackupCheckedListBox.Items.AddRange(notebooks.ToArray());
            }));
        }

        public event Action SelectedNotebooksChanged;

        /// <summary>
        /// Checks each given notebook by comparing its ID against every item, so two items with the
        /// same ID both get checked. Items not in the list keep their current state instead of
        /// being unchecked. Each SetItemChecked also fires ItemCheck, which queues its own deferred
        /// raise on top of the direct raise below.
        /// </summary>
        public void SetSelectedNotebooks(List<Notebook> selectedNotebooks)
        {
            Invoke(new Action(() =>
            {
                foreach (Notebook selectedNotebook in selectedNotebooks)
                {
                    for (var i = 0; i < notebooksToBackupCheckedListBox.Items.Count; i++)
                    {
                        var item = (Notebook) notebooksToBackupCheckedListBox.Items[i];

                        if (selectedNotebook.ID == item.ID)
                        {
                            notebooksToBackupCheckedListBox.SetItemChecked(i, true);
                        }
                    }
                }

                RaiseEvent(SelectedNotebooksChanged);
            }));
        }

        private void RaiseEvent(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        public List<Notebook> GetSelectedNotebooks()
        {
            var result = new List<Notebook>();

            // Invoke blocks until the delegate has finished on the UI thread, so result is fully
            // filled before it is returned.
            Invoke(new Action(() =>
            {
                foreach (var item in notebooksToBackupCheckedListBox.CheckedItems)
                {
                    result.Add((Notebook) item);
                }
            }));

            return result;
        }

        public event Action BackupFormatsChanged;

        public List<BackupFormat> GetBackupFormats()
        {
            var result = new List<BackupFormat>();

            result.Add(BackupFormat.ENEX);

            return result;
        }

        public void SetBackupFormats(List<BackupFormat> backupFormats)
        {
        }

        private void evernoteStandartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            BackupFormatsChanged();
        }

        private void htmlCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            BackupFormatsChanged();
        }

        private void pdfCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            BackupFormatsChanged();
        }

        public event Action BackupTypeChanged;

        public BackupType GetBackupType()
        {
            // If neither button is checked, this starting value makes the answer Incremental.
            var result = BackupType.Incremental;
            
            if (IncrementalRadioButton.Checked)
            {
                result = BackupType.Incremental;
            }
            else if (fullBackupTypeRadioButton.Checked)
            {
                result = BackupType.Full;
            }

            return result;
        }

        public void SetBackupType(BackupType backupType)
        {
            if (backupType == BackupType.Incremental)
            {
                IncrementalRadioButton.Checked = true;
            }
            else if (backupType == BackupType.Full)
            {
                fullBackupTypeRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// Both buttons sit in one group box, so switching from one to the other also unchecks the
        /// first. Each handler then runs once, and BackupTypeChanged is raised twice for a single
        /// switch.
        /// </summary>
        private void IncrementalRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            BackupTypeChanged();
        }

        private void fullBackupTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            BackupTypeChanged();
        }
    }
}
