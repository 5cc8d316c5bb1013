namespace NorleRel.WordpressBackupSettings
{
    partial class WPSettingsDisplayView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            this.ftpGroupBox = new System.Windows.Forms.GroupBox();
            this.ftpWPDirectoryTextLabel = new System.Windows.Forms.Label();
            this.ftpWPDirectoryLabel = new System.Windows.Forms.Label();
            this.protocolComboBox = new System.Windows.Forms.ComboBox();
            this.protocolLabel = new System.Windows.Forms.Label();
            this.ftpHostTextLabel = new System.Windows.Forms.Label();
            this.ftpPortTextLabel = new System.Windows.Forms.Label();
            this.ftpPasswordTextLabel = new System.Windows.Forms.Label();
            this.ftpUserNameTextLabel = new System.Windows.Forms.Label();
            this.ftpPortLabel = new System.Windows.Forms.Label();
            this.ftpPasswordLabel = new System.Windows.Forms.Label();
            this.ftpUserNameLabel = new System.Windows.Forms.Label();
            this.ftpHostLabel = new System.Windows.Forms.Label();
            this.configureButton = new System.Windows.Forms.Button();
            this.sshGroupBox = new System.Windows.Forms.GroupBox();
            this.sshPasswordTextLabel = new System.Windows.Forms.Label();
            this.sshUserTextLabel = new System.Windows.Forms.Label();
            this.sshPortTextLabel = new System.Windows.Forms.Label();
            this.sshHostTextLabel = new System.Windows.Forms.Label();
            this.sshPortLabel = new System.Windows.Forms.Label();
            this.sshPasswordLabel = new System.Windows.Forms.Label();
            this.sshUserLabel = new System.Windows.Forms.Label();
            this.sshHostLabel = new System.Windows.Forms.Label();
            this.mysqlGroupBox = new System.Windows.Forms.GroupBox();
            this.mysqlDatabaseTextLabel = new System.Windows.Forms.Label();
            this.mysqlPasswordTextLabel = new System.Windows.Forms.Label();
            this.mysqlUserTextLabel = new System.Windows.Forms.Label();
            this.mysqlPortTextLabel = new System.Windows.Forms.Label();
            this.mysqlHostTextLabel = new System.Windows.Forms.Label();
            this.mysqlDatabaseLabel = new System.Windows.Forms.Label();
            this.mysqlPortLabel = new System.Windows.Forms.Label();
            this.mysqlPasswordLabel = new System.Windows.Forms.Label();
            this.mysqlUserLabel = new System.Windows.Forms.Label();
            this.mysqlHostLabel = new System.Windows.Forms.Label();
            this.ftpGroupBox.SuspendLayout();
            this.sshGroupBox.SuspendLayout();
            this.mysqlGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ftpGroupBox
            // 
            this.ftpGroupBox.Controls.Add(this.ftpWPDirectoryTextLabel);
            this.ftpGroupBox.Controls.Add(this.ftpWPDirectoryLabel);
            this.ftpGroupBox.Controls.Add(this.protocolComboBox);
            this.ftpGroupBox.Controls.Add(this.protocolLabel);
            this.ftpGroupBox.Controls.Add(this.ftpHostTextLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPortTextLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPasswordTextLabel);
            this.ftpGroupBox.Controls.Add(this.ftpUserNameTextLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPortLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPasswordLabel);
            this.ftpGroupBox.Controls.Add(this.ftpUserNameLabel);
            this.ftpGroupBox.Controls.Add(this.ftpHostLabel);
            this.ftpGroupBox.Location = new System.Drawing.Point(6, 3);
            this.ftpGroupBox.Name = "ftpGroupBox";
            this.ftpGroupBox.Size = new System.Drawing.Size(140, 141);
            this.ftpGroupBox.TabIndex = 0;
            this.ftpGroupBox.TabStop = false;
            this.ftpGroupBox.Text = "SFTP (FTP)";
            // 
            // ftpWPDirectoryTextLabel
            // 
            this.ftpWPDirectoryTextLabel.AutoSize = true;
            this.ftpWPDirectoryTextLabel.Location = new System.Drawing.Point(47, 79);
            this.ftpWPDirectoryTextLabel.Name = "ftpWPDirectoryTextLabel";
            this.ftpWPDirectoryTextLabel.Size = new System.Drawing.Size(59, 13);
            this.ftpWPDirectoryTextLabel.TabIndex = 12;
            this.ftpWPDirectoryTextLabel.Text = "<directory>";
            // 
            // ftpWPDirectoryLabel
            // 
            this.ftpWPDirectoryLabel.AutoSize = true;
            this.ftpWPDirectoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpWPDirectoryLabel.Location = new System.Drawing.Point(3, 79);
            this.ftpWPDirectoryLabel.Name = "ftpWPDirectoryLabel";
            this.ftpWPDirectoryLabel.Size = new System.Drawing.Size(49, 13);
            this.ftpWPDirectoryLabel.TabIndex = 4;
            this.ftpWPDirectoryLabel.Text = "WP dir:";
            // 
            // protocolComboBox
            // 
            this.protocolComboBox.Enabled = false;
            this.protocolComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.protocolComboBox.FormattingEnabled = true;
            this.protocolComboBox.ItemHeight = 9;
            this.protocolComboBox.Location = new System.Drawing.Point(70, 21);
            this.protocolComboBox.Name = "protocolComboBox";
            this.protocolComboBox.Size = new System.Drawing.Size(64, 17);
            this.protocolComboBox.TabIndex = 11;
            // 
            // protocolLabel
            // 
            this.protocolLabel.AutoSize = true;
            this.protocolLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.protocolLabel.Location = new System.Drawing.Point(3, 22);
            this.protocolLabel.Name = "protocolLabel";
            this.protocolLabel.Size = new System.Drawing.Size(58, 13);
            this.protocolLabel.TabIndex = 10;
            this.protocolLabel.Text = "Protocol:";
            // 
            // ftpHostTextLabel
            // 
            this.ftpHostTextLabel.AutoSize = true;
            this.ftpHostTextLabel.Location = new System.Drawing.Point(35, 41);
            this.ftpHostTextLabel.Name = "ftpHostTextLabel";
            this.ftpHostTextLabel.Size = new System.Drawing.Size(39, 13);
            this.ftpHostTextLabel.TabIndex = 9;
            this.ftpHostTextLabel.Text = "<host>";
            // 
            // ftpPortTextLabel
            // 
            this.ftpPortTextLabel.AutoSize = true;
            this.ftpPortTextLabel.Location = new System.Drawing.Point(35, 60);
            this.ftpPortTextLabel.Name = "ftpPortTextLabel";
            this.ftpPortTextLabel.Size = new System.Drawing.Size(37, 13);
            this.ftpPortTextLabel.TabIndex = 8;
            this.ftpPortTextLabel.Text = "<port>";
            // 
            // ftpPasswordTextLabel
            // 
            this.ftpPasswordTextLabel.AutoSize = true;
            this.ftpPasswordTextLabel.Location = new System.Drawing.Point(63, 117);
            this.ftpPasswordTextLabel.Name = "ftpPasswordTextLabel";
            this.ftpPasswordTextLabel.Size = new System.Drawing.Size(64, 13);
            this.ftpPasswordTextLabel.TabIndex = 7;
            this.ftpPasswordTextLabel.Text = "<password>";
            // 
            // ftpUserNameTextLabel
            // 
            this.ftpUserNameTextLabel.AutoSize = true;
            this.ftpUserNameTextLabel.Location = new System.Drawing.Point(47, 98);
            this.ftpUserNameTextLabel.Name = "ftpUserNameTextLabel";
            this.ftpUserNameTextLabel.Size = new System.Drawing.Size(39, 13);
            this.ftpUserNameTextLabel.TabIndex = 6;
            this.ftpUserNameTextLabel.Text = "<user>";
            // 
            // ftpPortLabel
            // 
            this.ftpPortLabel.AutoSize = true;
            this.ftpPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpPortLabel.Location = new System.Drawing.Point(3, 60);
            this.ftpPortLabel.Name = "ftpPortLabel";
            this.ftpPortLabel.Size = new System.Drawing.Size(34, 13);
            this.ftpPortLabel.TabIndex = 3;
            this.ftpPortLabel.Text = "Port:";
            // 
            // ftpPasswordLabel
            // 
            this.ftpPasswordLabel.AutoSize = true;
            this.ftpPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpPasswordLabel.Location = new System.Drawing.Point(3, 117);
            this.ftpPasswordLabel.Name = "ftpPasswordLabel";
            this.ftpPasswordLabel.Size = new System.Drawing.Size(65, 13);
            this.ftpPasswordLabel.TabIndex = 2;
            this.ftpPasswordLabel.Text = "Password:";
            // 
            // ftpUserNameLabel
            // 
            this.ftpUserNameLabel.AutoSize = true;
            this.ftpUserNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpUserNameLabel.Location = new System.Drawing.Point(3, 98);
            this.ftpUserNameLabel.Name = "ftpUserNameLabel";
            this.ftpUserNameLabel.Size = new System.Drawing.Size(37, 13);
            this.ftpUserNameLabel.TabIndex = 1;
            this.ftpUserNameLabel.Text = "User:";
            // 
            // ftpHostLabel
            // 
            this.ftpHostLabel.AutoSize = true;
            this.ftpHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpHostLabel.Location = new System.Drawing.Point(3, 41);
            this.ftpHostLabel.Name = "ftpHostLabel";
            this.ftpHostLabel.Size = new System.Drawing.Size(37, 13);
            this.ftpHostLabel.TabIndex = 0;
            this.ftpHostLabel.Text = "Host:";
            // 
            // configureButton
            // 
            this.configureButton.Location = new System.Drawing.Point(363, 150);
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(75, 23);
            this.configureButton.TabIndex = 1;
            this.configureButton.Text = "Configure";
            this.configureButton.UseVisualStyleBackColor = true;
            this.configureButton.Click += new System.EventHandler(this.configureButton_Click);
            // 
            // sshGroupBox
            // 
            this.sshGroupBox.Controls.Add(this.sshPasswordTextLabel);
            this.sshGroupBox.Controls.Add(this.sshUserTextLabel);
            this.sshGroupBox.Controls.Add(this.sshPortTextLabel);
            this.sshGroupBox.Controls.Add(this.sshHostTextLabel);
            this.sshGroupBox.Controls.Add(this.sshPortLabel);
            this.sshGroupBox.Controls.Add(this.sshPasswordLabel);
            this.sshGroupBox.Controls.Add(this.sshUserLabel);
            this.sshGroupBox.Controls.Add(this.sshHostLabel);
            this.sshGroupBox.Location = new System.Drawing.Point(152, 3);
            this.sshGroupBox.Name = "sshGroupBox";
            this.sshGroupBox.Size = new System.Drawing.Size(140, 141);
            this.sshGroupBox.TabIndex = 2;
            this.sshGroupBox.TabStop = false;
            this.sshGroupBox.Text = "SSH";
            // 
            // sshPasswordTextLabel
            // 
            this.sshPasswordTextLabel.AutoSize = true;
            this.sshPasswordTextLabel.Location = new System.Drawing.Point(65, 79);
            this.sshPasswordTextLabel.Name = "sshPasswordTextLabel";
            this.sshPasswordTextLabel.Size = new System.Drawing.Size(64, 13);
            this.sshPasswordTextLabel.TabIndex = 12;
            this.sshPasswordTextLabel.Text = "<password>";
            // 
            // sshUserTextLabel
            // 
            this.sshUserTextLabel.AutoSize = true;
            this.sshUserTextLabel.Location = new System.Drawing.Point(37, 60);
            this.sshUserTextLabel.Name = "sshUserTextLabel";
            this.sshUserTextLabel.Size = new System.Drawing.Size(39, 13);
            this.sshUserTextLabel.TabIndex = 11;
            this.sshUserTextLabel.Text = "<user>";
            // 
            // sshPortTextLabel
            // 
            this.sshPortTextLabel.AutoSize = true;
            this.sshPortTextLabel.Location = new System.Drawing.Point(37, 41);
            this.sshPortTextLabel.Name = "sshPortTextLabel";
            this.sshPortTextLabel.Size = new System.Drawing.Size(37, 13);
            this.sshPortTextLabel.TabIndex = 10;
            this.sshPortTextLabel.Text = "<port>";
            // 
            // sshHostTextLabel
            // 
            this.sshHostTextLabel.AutoSize = true;
            this.sshHostTextLabel.Location = new System.Drawing.Point(37, 22);
            this.sshHostTextLabel.Name = "sshHostTextLabel";
            this.sshHostTextLabel.Size = new System.Drawing.Size(39, 13);
            this.sshHostTextLabel.TabIndex = 9;
            this.sshHostTextLabel.Text = "<host>";
            // 
            // sshPortLabel
            // 
            this.sshPortLabel.AutoSize = true;
            this.sshPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshPortLabel.Location = new System.Drawing.Point(5, 41);
            this.sshPortLabel.Name = "sshPortLabel";
            this.sshPortLabel.Size = new System.Drawing.Size(34, 13);
            this.sshPortLabel.TabIndex = 7;
            this.sshPortLabel.Text = "Port:";
            // 
            // sshPasswordLabel
            // 
            this.sshPasswordLabel.AutoSize = true;
            this.sshPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshPasswordLabel.Location = new System.Drawing.Point(5, 79);
            this.sshPasswordLabel.Name = "sshPasswordLabel";
            this.sshPasswordLabel.Size = new System.Drawing.Size(65, 13);
            this.sshPasswordLabel.TabIndex = 6;
            this.sshPasswordLabel.Text = "Password:";
            // 
            // sshUserLabel
            // 
            this.sshUserLabel.AutoSize = true;
            this.sshUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshUserLabel.Location = new System.Drawing.Point(5, 60);
            this.sshUserLabel.Name = "sshUserLabel";
            this.sshUserLabel.Size = new System.Drawing.Size(37, 13);
            this.sshUserLabel.TabIndex = 5;
            this.sshUserLabel.Text = "User:";
            // 
            // sshHostLabel
            // 
            this.sshHostLabel.AutoSize = true;
            this.sshHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshHostLabel.Location = new System.Drawing.Point(5, 22);
            this.sshHostLabel.Name = "sshHostLabel";
            this.sshHostLabel.Size = new System.Drawing.Size(37, 13);
            this.sshHostLabel.TabIndex = 4;
            this.sshHostLabel.Text = "Host:";
            // 
            // mysqlGroupBox
            // 
            this.mysqlGroupBox.Controls.Add(this.mysqlDatabaseTextLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPasswordTextLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlUserTextLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPortTextLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlHostTextLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlDatabaseLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPortLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPasswordLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlUserLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlHostLabel);
            this.mysqlGroupBox.Location = new System.Drawing.Point(298, 3);
            this.mysqlGroupBox.Name = "mysqlGroupBox";
            this.mysqlGroupBox.Size = new System.Drawing.Size(140, 141);
            this.mysqlGroupBox.TabIndex = 3;
            this.mysqlGroupBox.TabStop = false;
            this.mysqlGroupBox.Text = "MySQL";
            // 
            // mysqlDatabaseTextLabel
            // 
            this.mysqlDatabaseTextLabel.AutoSize = true;
            this.mysqlDatabaseTextLabel.Location = new System.Drawing.Point(66, 60);
            this.mysqlDatabaseTextLabel.Name = "mysqlDatabaseTextLabel";
            this.mysqlDatabaseTextLabel.Size = new System.Drawing.Size(63, 13);
            this.mysqlDatabaseTextLabel.TabIndex = 18;
            this.mysqlDatabaseTextLabel.Text = "<database>";
            // 
            // mysqlPasswordTextLabel
            // 
            this.mysqlPasswordTextLabel.AutoSize = true;
            this.mysqlPasswordTextLabel.Location = new System.Drawing.Point(66, 98);
            this.mysqlPasswordTextLabel.Name = "mysqlPasswordTextLabel";
            this.mysqlPasswordTextLabel.Size = new System.Drawing.Size(64, 13);
            this.mysqlPasswordTextLabel.TabIndex = 17;
            this.mysqlPasswordTextLabel.Text = "<password>";
            // 
            // mysqlUserTextLabel
            // 
            this.mysqlUserTextLabel.AutoSize = true;
            this.mysqlUserTextLabel.Location = new System.Drawing.Point(38, 79);
            this.mysqlUserTextLabel.Name = "mysqlUserTextLabel";
            this.mysqlUserTextLabel.Size = new System.Drawing.Size(39, 13);
            this.mysqlUserTextLabel.TabIndex = 16;
            this.mysqlUserTextLabel.Text = "<user>";
            // 
            // mysqlPortTextLabel
            // 
            this.mysqlPortTextLabel.AutoSize = true;
            this.mysqlPortTextLabel.Location = new System.Drawing.Point(38, 41);
            this.mysqlPortTextLabel.Name = "mysqlPortTextLabel";
            this.mysqlPortTextLabel.Size = new System.Drawing.Size(37, 13);
            this.mysqlPortTextLabel.TabIndex = 15;
            this.mysqlPortTextLabel.Text = "<port>";
            // 
            // mysqlHostTextLabel
            // 
            this.mysqlHostTextLabel.AutoSize = true;
            this.mysqlHostTextLabel.Location = new System.Drawing.Point(38, 22);
            this.mysqlHostTextLabel.Name = "mysqlHostTextLabel";
            this.mysqlHostTextLabel.Size = new System.Drawing.Size(39, 13);
            this.mysqlHostTextLabel.TabIndex = 14;
            this.mysqlHostTextLabel.Text = "<host>";
            // 
            // mysqlDatabaseLabel
            // 
            this.mysqlDatabaseLabel.AutoSize = true;
            this.mysqlDatabaseLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlDatabaseLabel.Location = new System.Drawing.Point(6, 60);
            this.mysqlDatabaseLabel.Name = "mysqlDatabaseLabel";
            this.mysqlDatabaseLabel.Size = new System.Drawing.Size(65, 13);
            this.mysqlDatabaseLabel.TabIndex = 12;
            this.mysqlDatabaseLabel.Text = "Database:";
            // 
            // mysqlPortLabel
            // 
            this.mysqlPortLabel.AutoSize = true;
            this.mysqlPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlPortLabel.Location = new System.Drawing.Point(6, 41);
            this.mysqlPortLabel.Name = "mysqlPortLabel";
            this.mysqlPortLabel.Size = new System.Drawing.Size(34, 13);
            this.mysqlPortLabel.TabIndex = 11;
            this.mysqlPortLabel.Text = "Port:";
            // 
            // mysqlPasswordLabel
            // 
            this.mysqlPasswordLabel.AutoSize = true;
            this.mysqlPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlPasswordLabel.Location = new System.Drawing.Point(6, 98);
            this.mysqlPasswordLabel.Name = "mysqlPasswordLabel";
            this.mysqlPasswordLabel.Size = new System.Drawing.Size(65, 13);
            this.mysqlPasswordLabel.TabIndex = 10;
            this.mysqlPasswordLabel.Text = "Password:";
            // 
            // mysqlUserLabel
            // 
            this.mysqlUserLabel.AutoSize = true;
            this.mysqlUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlUserLabel.Location = new System.Drawing.Point(6, 79);
            this.mysqlUserLabel.Name = "mysqlUserLabel";
            this.mysqlUserLabel.Size = new System.Drawing.Size(37, 13);
            this.mysqlUserLabel.TabIndex = 9;
            this.mysqlUserLabel.Text = "User:";
            // 
            // mysqlHostLabel
            // 
            this.mysqlHostLabel.AutoSize = true;
            this.mysqlHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlHostLabel.Location = new System.Drawing.Point(6, 22);
            this.mysqlHostLabel.Name = "mysqlHostLabel";
            this.mysqlHostLabel.Size = new System.Drawing.Size(37, 13);
            this.mysqlHostLabel.TabIndex = 8;
            this.mysqlHostLabel.Text = "Host:";
            // 
            // WPSettingsDisplayView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mysqlGroupBox);
            this.Controls.Add(this.sshGroupBox);
            this.Controls.Add(this.configureButton);
            this.Controls.Add(this.ftpGroupBox);
            this.Location = new System.Drawing.Point(5, 80);
            this.Name = "WPSettingsDisplayView";
            this.Size = new System.Drawing.Size(441, 177);
            this.ftpGroupBox.ResumeLayout(false);
            this.ftpGroupBox.PerformLayout();
            this.sshGroupBox.ResumeLayout(false);
            this.sshGroupBox.PerformLayout();
            this.mysqlGroupBox.ResumeLayout(false);
            this.mysqlGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
