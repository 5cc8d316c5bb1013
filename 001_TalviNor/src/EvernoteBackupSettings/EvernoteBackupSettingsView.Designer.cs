using System.ComponentModel;
using System.Windows.Forms;

namespace TalviNor.EvernoteBackupSettings
{
    partial class EvernoteBackupSettingsView
    {
        private Label notebooksToBackupLabel;
        private CheckedListBox notebooksToBackupCheckedListBox;
        private GroupBox backupTypeGroupBox;
        private RadioButton IncrementalRadioButton;
        private RadioButton fullBackupTypeRadioButton;
        
        private IContainer components = null;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.notebooksToBackupLabel = new System.Windows.Forms.Label();
            this.notebooksToBackupCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.backupTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.IncrementalRadioButton = new System.Windows.Forms.RadioButton();
            this.fullBackupTypeRadioButton = new System.Windows.Forms.RadioButton();
            this.backupTypeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // notebooksToBackupLabel
            // 
            this.notebooksToBackupLabel.AutoSize = true;
            this.notebooksToBackupLabel.Location = new System.Drawing.Point(3, 2);
            this.notebooksToBackupLabel.Name = "notebooksToBackupLabel";
            this.notebooksToBackupLabel.Size = new System.Drawing.Size(113, 13);
            this.notebooksToBackupLabel.TabIndex = 0;
            this.notebooksToBackupLabel.Text = "Notebooks to backup:";
            // 
            // notebooksToBackupCheckedListBox
            // 
            this.notebooksToBackupCheckedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.notebooksToBackupCheckedListBox.CheckOnClick = true;
            this.notebooksToBackupCheckedListBox.FormattingEnabled = true;
            this.notebooksToBackupCheckedListBox.HorizontalScrollbar = true;
            this.notebooksToBackupCheckedListBox.Location = new System.Drawing.Point(6, 19);
            this.notebooksToBackupCheckedListBox.Name = "notebooksToBackupCheckedListBox";
            this.notebooksToBackupCheckedListBox.Size = new System.Drawing.Size(219, 124);
            this.notebooksToBackupCheckedListBox.TabIndex = 1;
            // 
            // backupTypeGroupBox
            // 
            this.backupTypeGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.backupTypeGroupBox.Controls.Add(this.fullBackupTypeRadioButton);
            this.backupTypeGroupBox.Controls.Add(this.IncrementalRadioButton);
            this.backupTypeGroupBox.Location = new System.Drawing.Point(231, 5);
            this.backupTypeGroupBox.Name = "backupTypeGroupBox";
            this.backupTypeGroupBox.Size = new System.Drawing.Size(164, 70);
            this.backupTypeGroupBox.TabIndex = 3;
            this.backupTypeGroupBox.TabStop = false;
            this.backupTypeGroupBox.Text = "Backup type";
            // 
            // IncrementalRadioButton
            // 
            this.IncrementalRadioButton.AutoSize = true;
            this.IncrementalRadioButton.Location = new System.Drawing.Point(6, 19);
            this.IncrementalRadioButton.Name = "IncrementalRadioButton";
            this.IncrementalRadioButton.Size = new System.Drawing.Size(156, 17);
            this.IncrementalRadioButton.TabIndex = 0;
            this.IncrementalRadioButton.TabStop = true;
            this.IncrementalRadioButton.Text = "Incremental (recommended)";
            this.IncrementalRadioButton.UseVisualStyleBackColor = true;
            // 
            // fullBackupTypeRadioButton
            // 
            this.fullBackupTypeRadioButton.AutoSize = true;
            this.fullBackupTypeRadioButton.Location = new System.Drawing.Point(6, 43);
            this.fullBackupTypeRadioButton.Name = "fullBackupTypeRadioButton";
            this.fullBackupTypeRadioButton.Size = new System.Drawing.Size(41, 17);
            this.fullBackupTypeRadioButton.TabIndex = 1;
            this.fullBackupTypeRadioButton.TabStop = true;
            this.fullBackupTypeRadioButton.Text = "Full";
            this.fullBackupTypeRadioButton.UseVisualStyleBackColor = true;
            // 
            // EvernoteBackupSettingsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.backupTypeGroupBox);
            this.Controls.Add(this.notebooksToBackupCheckedListBox);
            this.Controls.Add(this.notebooksToBackupLabel);
            this.Name = "EvernoteBackupSettingsView";
            this.Size = new System.Drawing.Size(400, 152);
            this.backupTypeGroupBox.ResumeLayout(false);
            this.backupTypeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
