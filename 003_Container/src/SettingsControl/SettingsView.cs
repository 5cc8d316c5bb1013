/*
 * A WinForms control that shows backup settings. It shows the backup folder, a backup-period list
 * and an optional custom settings area. Public setters and getters wrap their control access in
 * Invoke, so a caller on another thread can use them once the control's handle exists. User
 * actions only raise events: choosing a folder, committing a period, clicking View or the cloud
 * link. Subscribers then read the new values back through the getters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Container.SettingsControl
{
    public partial class SettingsView : UserControl, ISettingsView
    {
        public SettingsView() {
            InitializeComponent();
            // Hides the custom settings area, leaving only the common group, until
            // SetCustomSettingsControl supplies a control.
            this.splitContainer1.Panel1Collapsed = true;
        }

        public void SetBackupDestination(string backupDestination)
        {
            // Invoke runs the assignment on the thread that owns the control and blocks until it
            // finishes.
            this.Invoke(new Action(() =>
            {
                this.backupLocationTextBox.Text = backupDestination;
            }));
            
        }
        public event Action BackupDestinationChanged;

        public event Action BackupOnlineLinkClicked;

        public string GetBackupDestination()
        {
            string backupDestination = string.Empty;
            // The lambda writes into the captured local; because Invoke waits for the delegate,
            // the value is set before the return.
            this.Invoke(new Action(() => {
                backupDestination  = this.backupLocationTextBox.Text;
            }));
            
            return backupDestination;
        }

        public void PopulateBackupPeriods(List<string> backupPeriods)
        {
            this.Invoke(new Action(() => {
                this.backupPeriodComboBox.Items.Clear();
                // Items are replaced rather than appended, so repeated calls do not duplicate
                // entries.
                this.backupPeriodComboBox.Items.AddRange(backupPeriods.ToArray());
            }));
            
        }
        public event Action BackupPeriodChanged;
        
        public string GetBackupPeriod()
        {
            string period = (string)this.backupPeriodComboBox.SelectedItem;
            this.Invoke(new Action(() => { period = (string)this.backupPeriodComboBox.SelectedItem; }));
            return period;
        }

        public void SetCustomSettingsGroupBoxName(string name)
        {
            this.Invoke(new Action(() =>
            {
                this.customSettingsGroupBox.Text = name;
            }));
        }

        public void SetCustomSettingsControl(UserControl customControl)
        {
            // Mono gives the fixed Panel2 the whole height when Panel1 is shown again, so the
            // designer's splitter distance is put back.
            int splitterDistance = splitContainer1.SplitterDistance;
            splitContainer1.Panel1Collapsed = false;
            splitContainer1.SplitterDistance = splitterDistance;
            // Fill makes the supplied control take the whole group box.
            customControl.Dock = DockStyle.Fill;
            this.customSettingsGroupBox.Controls.Add(customControl);
        }

        private void changeBackupLocationButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = this.backupLocationTextBox.Text;
                dialog.ShowNewFolderButton = true;
                // The path and event change only when the user confirms; cancelling leaves the
                // destination as it was.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.backupLocationTextBox.Text = dialog.SelectedPath;
                    // Raised after the text box holds the new path, so handlers calling
                    // GetBackupDestination see it.
                    this.RaiseEvent(this.BackupDestinationChanged);
                }
            }
        }

        private void backupPeriodComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectionChangeCommitted fires only for user choices, so SetBackupPeriod does not
            // raise BackupPeriodChanged.
            this.RaiseEvent(this.BackupPeriodChanged);
        }

        public void SetBackupPeriod(string selectedBackupPeriod)
        {
            this.Invoke(new Action(()=> { this.backupPeriodComboBox.SelectedItem = selectedBackupPeriod; }));
        }

        private void RaiseEvent(Action handler)
        {
            // An event with no subscribers is null, so it is called only when set.
            if (handler != null) handler();
        }

        private void viewButton_Click(object sender, EventArgs e)
        {
            ShowBackupDirectory.Invoke();
        }

        public event Action ShowBackupDirectory;

        private void cloudBackupLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            BackupOnlineLinkClicked?.Invoke();
        }
    }
}
