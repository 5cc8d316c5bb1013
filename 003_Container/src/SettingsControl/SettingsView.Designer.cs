namespace Container.SettingsControl
{
    partial class SettingsView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.customSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.commonSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.viewButton = new System.Windows.Forms.Button();
            this.backupPeriodComboBox = new System.Windows.Forms.ComboBox();
            this.changeBackupLocationButton = new System.Windows.Forms.Button();
            this.backupLocationTextBox = new System.Windows.Forms.TextBox();
            this.backupPeriodLabel = new System.Windows.Forms.Label();
            this.backupLocationLabel = new System.Windows.Forms.Label();
            this.backupLocationFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.cloudBackupLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.commonSettingsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.customSettingsGroupBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.commonSettingsGroupBox);
            this.splitContainer1.Size = new System.Drawing.Size(500, 280);
            this.splitContainer1.SplitterDistance = 170;
            this.splitContainer1.TabIndex = 0;
            // 
            // customSettingsGroupBox
            // 
            this.customSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.customSettingsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.customSettingsGroupBox.Name = "customSettingsGroupBox";
            this.customSettingsGroupBox.Size = new System.Drawing.Size(497, 167);
            this.customSettingsGroupBox.TabIndex = 0;
            this.customSettingsGroupBox.TabStop = false;
            this.customSettingsGroupBox.Text = "-";
            // 
            // commonSettingsGroupBox
            // 
            this.commonSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.commonSettingsGroupBox.Controls.Add(this.cloudBackupLinkLabel);
            this.commonSettingsGroupBox.Controls.Add(this.viewButton);
            this.commonSettingsGroupBox.Controls.Add(this.backupPeriodComboBox);
            this.commonSettingsGroupBox.Controls.Add(this.changeBackupLocationButton);
            this.commonSettingsGroupBox.Controls.Add(this.backupLocationTextBox);
            this.commonSettingsGroupBox.Controls.Add(this.backupPeriodLabel);
            this.commonSettingsGroupBox.Controls.Add(this.backupLocationLabel);
            this.commonSettingsGroupBox.Location = new System.Drawing.Point(-3, -2);
            this.commonSettingsGroupBox.Name = "commonSettingsGroupBox";
            this.commonSettingsGroupBox.Size = new System.Drawing.Size(500, 108);
            this.commonSettingsGroupBox.TabIndex = 0;
            this.commonSettingsGroupBox.TabStop = false;
            this.commonSettingsGroupBox.Text = "Common";
            // 
            // viewButton
            // 
            this.viewButton.Location = new System.Drawing.Point(377, 20);
            this.viewButton.Name = "viewButton";
            this.viewButton.Size = new System.Drawing.Size(58, 23);
            this.viewButton.TabIndex = 5;
            this.viewButton.Text = "View";
            this.viewButton.UseVisualStyleBackColor = true;
            this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
            // 
            // backupPeriodComboBox
            // 
            this.backupPeriodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.backupPeriodComboBox.FormattingEnabled = true;
            this.backupPeriodComboBox.Location = new System.Drawing.Point(132, 51);
            this.backupPeriodComboBox.Name = "backupPeriodComboBox";
            this.backupPeriodComboBox.Size = new System.Drawing.Size(175, 21);
            this.backupPeriodComboBox.TabIndex = 4;
            this.backupPeriodComboBox.SelectionChangeCommitted += new System.EventHandler(this.backupPeriodComboBox_SelectionChangeCommitted);
            // 
            // changeBackupLocationButton
            // 
            this.changeBackupLocationButton.Location = new System.Drawing.Point(313, 20);
            this.changeBackupLocationButton.Name = "changeBackupLocationButton";
            this.changeBackupLocationButton.Size = new System.Drawing.Size(58, 23);
            this.changeBackupLocationButton.TabIndex = 3;
            this.changeBackupLocationButton.Text = "Change";
            this.changeBackupLocationButton.UseVisualStyleBackColor = true;
            this.changeBackupLocationButton.Click += new System.EventHandler(this.changeBackupLocationButton_Click);
            // 
            // backupLocationTextBox
            // 
            this.backupLocationTextBox.Location = new System.Drawing.Point(132, 22);
            this.backupLocationTextBox.Name = "backupLocationTextBox";
            this.backupLocationTextBox.ReadOnly = true;
            this.backupLocationTextBox.Size = new System.Drawing.Size(175, 20);
            this.backupLocationTextBox.TabIndex = 2;
            // 
            // backupPeriodLabel
            // 
            this.backupPeriodLabel.AutoSize = true;
            this.backupPeriodLabel.Location = new System.Drawing.Point(16, 54);
            this.backupPeriodLabel.Name = "backupPeriodLabel";
            this.backupPeriodLabel.Size = new System.Drawing.Size(105, 13);
            this.backupPeriodLabel.TabIndex = 1;
            this.backupPeriodLabel.Text = "Make backup every:";
            // 
            // backupLocationLabel
            // 
            this.backupLocationLabel.AutoSize = true;
            this.backupLocationLabel.Location = new System.Drawing.Point(16, 25);
            this.backupLocationLabel.Name = "backupLocationLabel";
            this.backupLocationLabel.Size = new System.Drawing.Size(87, 13);
            this.backupLocationLabel.TabIndex = 0;
            this.backupLocationLabel.Text = "Backup location:";
            // 
            // cloudBackupLinkLabel
            // 
            this.cloudBackupLinkLabel.AutoSize = true;
            this.cloudBackupLinkLabel.Location = new System.Drawing.Point(315, 54);
            this.cloudBackupLinkLabel.Name = "cloudBackupLinkLabel";
            this.cloudBackupLinkLabel.Size = new System.Drawing.Size(120, 13);
            this.cloudBackupLinkLabel.TabIndex = 6;
            this.cloudBackupLinkLabel.TabStop = true;
            this.cloudBackupLinkLabel.Text = "Want backup to Cloud?";
            this.cloudBackupLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.cloudBackupLinkLabel_LinkClicked);
            // 
            // SettingsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SettingsView";
            this.Size = new System.Drawing.Size(500, 280);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.commonSettingsGroupBox.ResumeLayout(false);
            this.commonSettingsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox commonSettingsGroupBox;
        private System.Windows.Forms.GroupBox customSettingsGroupBox;
        private System.Windows.Forms.Label backupLocationLabel;
        private System.Windows.Forms.Label backupPeriodLabel;
        private System.Windows.Forms.TextBox backupLocationTextBox;
        private System.Windows.Forms.Button changeBackupLocationButton;
        private System.Windows.Forms.ComboBox backupPeriodComboBox;
        private System.Windows.Forms.FolderBrowserDialog backupLocationFolderBrowserDialog;
        private System.Windows.Forms.Button viewButton;
        private System.Windows.Forms.LinkLabel cloudBackupLinkLabel;
    }
}
