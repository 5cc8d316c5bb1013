/*
 * Windows Forms dialog that gathers connection settings for three groups (SFTP/FTP, SSH and MySQL)
 * and hands them to callers through paired get and set methods. Setters that take isHint write
 * either the box's watermark placeholder or its real text, so a caller can suggest a value without
 * filling the field. The protocol list is filled after InitializeComponent with two WinSCP
 * Protocol values. Save raises SettingsChanged and then closes, so subscribers read the fields
 * while the controls still exist; Cancel only closes.
 */
using WinSCP;
using System;
using System.Windows.Forms;

namespace NorleRel.WordpressBackupSettings
{
    public class WPSettingsConfiguratorView : Form, IWPSettingsConfiguratorView, IWPSettingsDisplayView
    {
        private Button saveButton;
        private Button cancelButton;
        private GroupBox ftpGroupBox;
        private GroupBox sshGroupBox;
        private GroupBox mysqlGroupBox;
        private Label ftpWPDirectoryLabel;
        private Label protocolLabel;
        private Label ftpPortLabel;
        private Label ftpPasswordLabel;
        private Label ftpUserNameLabel;
        private Label ftpHostLabel;
        private ComboBox protocolComboBox;
        private WaterMarkTextBox ftpHostTextBox;
        private WaterMarkTextBox ftpPasswordTextBox;
        private WaterMarkTextBox ftpUserTextBox;
        private WaterMarkTextBox ftpWordpressDirectoryTextBox;
        private WaterMarkTextBox ftpPortTextBox;
        private Label sshPortLabel;
        private Label sshPasswordLabel;
        private Label sshUserLabel;
        private Label sshHostLabel;
        private Label mysqlDatabaseLabel;
        private Label mysqlPortLabel;
        private Label mysqlPasswordLabel;
        private Label mysqlUserLabel;
        private Label mysqlHostLabel;
        private WaterMarkTextBox sshPasswordTextBox;
        private WaterMarkTextBox sshUserTextBox;
        private WaterMarkTextBox sshPortTextBox;
        private WaterMarkTextBox sshHostTextBox;
        private WaterMarkTextBox mysqlPasswordTextBox;
        private WaterMarkTextBox mysqlUserTextBox;
        private WaterMarkTextBox mysqlDatabaseTextBox;
        private WaterMarkTextBox mysqlPortTextBox;
        private WaterMarkTextBox mysqlHostTextBox;
        /// <summary>
        /// Container released by Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button copyFromFTPButton;

        public WPSettingsConfiguratorView()
        {
            InitializeComponent();
            // Items are boxed Protocol enum values, not strings, so SetFTPProtocol can select one
            // by assigning the enum directly; Sftp is listed first.
            protocolComboBox.Items.AddRange(new object[] { Protocol.Sftp, Protocol.Ftp });
        }
        /// <summary>
        /// Raised only by the Save handler and carries no data; listeners pull values back through
        /// the getters.
        /// </summary>
        public event Action SettingsChanged;

        public string GetFTPHostName()
        {
            return ftpHostTextBox.Text;
        }

        /// <summary>
        /// With isHint true only the placeholder changes, so GetFTPHostName still returns the old
        /// Text; with false the real text is replaced.
        /// </summary>
        public void SetFTPHostName(string host, bool isHint)
        {
            if (isHint)
                ftpHostTextBox.WaterMarkText = host;
            else
                ftpHostTextBox.Text = host;
        }

        public string GetFTPPassword()
        {
            return ftpPasswordTextBox.Text;
        }

        public void SetFTPPassword(string password, bool isHint)
        {
            if (isHint)
                ftpPasswordTextBox.WaterMarkText = password;
            else
                ftpPasswordTextBox.Text = password;

        }

        public uint GetFTPPort()
        {
            // UInt32.Parse throws FormatException on empty or non-numeric text and
            // OverflowException on values such as "-1" or "4294967296".
            return UInt32.Parse(ftpPortTextBox.Text);
        }

        public void SetFTPPort(uint port)
        {
            ftpPortTextBox.Text = port.ToString();
        }

        public Protocol GetFTPProtocol()
        {
            // Round-trips the selected item through its name, case-insensitively: Protocol.Sftp
            // gives "Sftp", which parses back to Protocol.Sftp. With nothing selected,
            // SelectedItem is null and the ToString call throws.
            return (Protocol)Enum.Parse(typeof(Protocol), protocolComboBox.SelectedItem.ToString(), true);
        }

        public void SetFTPProtocol(Protocol protocol)
        {
            protocolComboBox.SelectedItem = protocol;
        }
        public string GetFTPUserName()
        {
            return ftpUserTextBox.Text;
        }

        public void SetFTPUserName(string user, bool isHint)
        {
            if (isHint)
                ftpUserTextBox.WaterMarkText = user;
            else
                ftpUserTextBox.Text = user;
        }

        public string GetFTPWPDirectory()
        {
            return ftpWordpressDirectoryTextBox.Text;
        }

        public void SetFTPWPDirectory(string directory, bool isHint)
        {
            if (isHint)
                ftpWordpressDirectoryTextBox.WaterMarkText = directory;
            else
                ftpWordpressDirectoryTextBox.Text = directory;
        }

        public string GetSSHHostName()
        {
            return sshHostTextBox.Text;
        }

        public void SetSSHHostName(string host, bool isHint)
        {
            if (isHint)
                sshHostTextBox.WaterMarkText = host;
            else
                sshHostTextBox.Text = host;
        }

        public string GetSSHPassword()
        {
            return sshPasswordTextBox.Text;
        }

        public void SetSSHPassword(string password, bool isHint)
        {
            if (isHint)
                sshPasswordTextBox.WaterMarkText = password;
            else
                sshPasswordTextBox.Text = password;
        }

        /// <summary>
        /// Unlike GetFTPPort and GetMySQLPort, this returns the raw text unparsed, so callers must
        /// convert it themselves.
        /// </summary>
        public string GetSSHPort()
        {
            return sshPortTextBox.Text;
        }

        /// <summary>
        /// Stored as decimal text, e.g. 22 becomes "22", which GetSSHPort returns unchanged.
        /// </summary>
        public void SetSSHPort(uint port)
        {
            sshPortTextBox.Text = port.ToString();
        }

        public string GetSSHUserName()
        {
            return sshUserTextBox.Text;
        }

        public void SetSSHUserName(string user, bool isHint)
        {
            if (isHint)
                sshUserTextBox.WaterMarkText = user;
            else
                sshUserTextBox.Text = user;
        }

        public string GetMySQLDatabaseName()
        {
            return mysqlDatabaseTextBox.Text;
        }

        public void SetMySQLDatabaseName(string database, bool isHint)
        {
            // Same hint rule as the other setters: true changes only the placeholder shown in the
            // empty box.
            if(isHint)
                mysqlDatabaseTextBox.WaterMarkText = database;
            else
                mysqlDatabaseTextBox.Text = database;
        }

        public string GetMySQLHostName()
        {
            return mysqlHostTextBox.Text;
        }

        public void SetMySQLHostName(string host, bool isHint)
        {
            if (isHint)
                mysqlHostTextBox.WaterMarkText = host;
            else
                mysqlHostTextBox.Text = host;
        }

        public string GetMySQLPassword()
        {
            return mysqlPasswordTextBox.Text;
        }

        public void SetMySQLPassword(string password, bool isHint)
        {
            if (isHint)
                mysqlPasswordTextBox.WaterMarkText = password;
            else
                mysqlPasswordTextBox.Text = password;
        }

        public uint GetMySQLPort()
        {
            // Parsed on each call with the same rules as GetFTPPort, so invalid MySQL port text
            // throws here.
            return UInt32.Parse(mysqlPortTextBox.Text);
        }

        public void SetMySQLPort(uint port)
        {
            mysqlPortTextBox.Text = port.ToString();
        }

        public string GetMySQLUserName()
        {
            return mysqlUserTextBox.Text;
        }

        public void SetMySQLUserName(string user, bool isHint)
        {
            if (isHint)
                mysqlUserTextBox.WaterMarkText = user;
            else
                mysqlUserTextBox.Text = user;
        }

        /// <summary>
        /// Copies the real Text of the FTP boxes, not their watermarks, and overwrites any SSH
        /// values, even with empty strings; the protocol and WordPress folder are not copied.
        /// </summary>
        private void copyFromFTPButton_Click(object sender, EventArgs e)
        {
            sshHostTextBox.Text = ftpHostTextBox.Text;
            sshPortTextBox.Text = ftpPortTextBox.Text;
            sshUserTextBox.Text = ftpUserTextBox.Text;
            sshPasswordTextBox.Text = ftpPasswordTextBox.Text;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Must come before Close so handlers still read the values typed into the form.
            SettingsChanged.Invoke();
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes without raising SettingsChanged, so nothing typed is passed on.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Base Dispose runs in every case; the component container is disposed only on an
            // explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size dialog: three group boxes side by side with Save and Cancel below
        /// them. Each text box starts with the placeholder "Water Mark" until a hint setter
        /// replaces it, and the three password boxes mask their input with the system password
        /// character.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WPSettingsConfiguratorView));
            this.saveButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.ftpGroupBox = new System.Windows.Forms.GroupBox();
            this.ftpPasswordTextBox = new NorleRel.WaterMarkTextBox();
            this.ftpUserTextBox = new NorleRel.WaterMarkTextBox();
            this.ftpWordpressDirectoryTextBox = new NorleRel.WaterMarkTextBox();
            this.ftpPortTextBox = new NorleRel.WaterMarkTextBox();
            this.ftpHostTextBox = new NorleRel.WaterMarkTextBox();
            this.protocolComboBox = new System.Windows.Forms.ComboBox();
            this.ftpWPDirectoryLabel = new System.Windows.Forms.Label();
            this.protocolLabel = new System.Windows.Forms.Label();
            this.ftpPortLabel = new System.Windows.Forms.Label();
            this.ftpPasswordLabel = new System.Windows.Forms.Label();
            this.ftpUserNameLabel = new System.Windows.Forms.Label();
            this.ftpHostLabel = new System.Windows.Forms.Label();
            this.sshGroupBox = new System.Windows.Forms.GroupBox();
            this.copyFromFTPButton = new System.Windows.Forms.Button();
            this.sshPasswordTextBox = new NorleRel.WaterMarkTextBox();
            this.sshUserTextBox = new NorleRel.WaterMarkTextBox();
            this.sshPortTextBox = new NorleRel.WaterMarkTextBox();
            this.sshHostTextBox = new NorleRel.WaterMarkTextBox();
            this.sshPortLabel = new System.Windows.Forms.Label();
            this.sshPasswordLabel = new System.Windows.Forms.Label();
            this.sshUserLabel = new System.Windows.Forms.Label();
            this.sshHostLabel = new System.Windows.Forms.Label();
            this.mysqlGroupBox = new System.Windows.Forms.GroupBox();
            this.mysqlPasswordTextBox = new NorleRel.WaterMarkTextBox();
            this.mysqlUserTextBox = new NorleRel.WaterMarkTextBox();
            this.mysqlDatabaseTextBox = new NorleRel.WaterMarkTextBox();
            this.mysqlPortTextBox = new NorleRel.WaterMarkTextBox();
            this.mysqlHostTextBox = new NorleRel.WaterMarkTextBox();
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
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(680, 221);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(78, 23);
            this.saveButton.TabIndex = 0;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(764, 221);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(78, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // ftpGroupBox
            // 
            this.ftpGroupBox.Controls.Add(this.ftpPasswordTextBox);
            this.ftpGroupBox.Controls.Add(this.ftpUserTextBox);
            this.ftpGroupBox.Controls.Add(this.ftpWordpressDirectoryTextBox);
            this.ftpGroupBox.Controls.Add(this.ftpPortTextBox);
            this.ftpGroupBox.Controls.Add(this.ftpHostTextBox);
            this.ftpGroupBox.Controls.Add(this.protocolComboBox);
            this.ftpGroupBox.Controls.Add(this.ftpWPDirectoryLabel);
            this.ftpGroupBox.Controls.Add(this.protocolLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPortLabel);
            this.ftpGroupBox.Controls.Add(this.ftpPasswordLabel);
            this.ftpGroupBox.Controls.Add(this.ftpUserNameLabel);
            this.ftpGroupBox.Controls.Add(this.ftpHostLabel);
            this.ftpGroupBox.Location = new System.Drawing.Point(12, 12);
            this.ftpGroupBox.Name = "ftpGroupBox";
            this.ftpGroupBox.Size = new System.Drawing.Size(272, 203);
            this.ftpGroupBox.TabIndex = 2;
            this.ftpGroupBox.TabStop = false;
            this.ftpGroupBox.Text = "SFTP (FTP)";
            // 
            // ftpPasswordTextBox
            // 
            this.ftpPasswordTextBox.Location = new System.Drawing.Point(79, 163);
            this.ftpPasswordTextBox.Name = "ftpPasswordTextBox";
            this.ftpPasswordTextBox.Size = new System.Drawing.Size(186, 20);
            this.ftpPasswordTextBox.TabIndex = 21;
            this.ftpPasswordTextBox.UseSystemPasswordChar = true;
            this.ftpPasswordTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.ftpPasswordTextBox.WaterMarkText = "Water Mark";
            // 
            // ftpUserTextBox
            // 
            this.ftpUserTextBox.Location = new System.Drawing.Point(79, 135);
            this.ftpUserTextBox.Name = "ftpUserTextBox";
            this.ftpUserTextBox.Size = new System.Drawing.Size(186, 20);
            this.ftpUserTextBox.TabIndex = 20;
            this.ftpUserTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.ftpUserTextBox.WaterMarkText = "Water Mark";
            // 
            // ftpWordpressDirectoryTextBox
            // 
            this.ftpWordpressDirectoryTextBox.Location = new System.Drawing.Point(79, 107);
            this.ftpWordpressDirectoryTextBox.Name = "ftpWordpressDirectoryTextBox";
            this.ftpWordpressDirectoryTextBox.Size = new System.Drawing.Size(186, 20);
            this.ftpWordpressDirectoryTextBox.TabIndex = 19;
            this.ftpWordpressDirectoryTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.ftpWordpressDirectoryTextBox.WaterMarkText = "Water Mark";
            // 
            // ftpPortTextBox
            // 
            this.ftpPortTextBox.Location = new System.Drawing.Point(79, 79);
            this.ftpPortTextBox.Name = "ftpPortTextBox";
            this.ftpPortTextBox.Size = new System.Drawing.Size(186, 20);
            this.ftpPortTextBox.TabIndex = 18;
            this.ftpPortTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.ftpPortTextBox.WaterMarkText = "Water Mark";
            // 
            // ftpHostTextBox
            // 
            this.ftpHostTextBox.Location = new System.Drawing.Point(79, 51);
            this.ftpHostTextBox.Name = "ftpHostTextBox";
            this.ftpHostTextBox.Size = new System.Drawing.Size(186, 20);
            this.ftpHostTextBox.TabIndex = 17;
            this.ftpHostTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.ftpHostTextBox.WaterMarkText = "Water Mark";
            // 
            // protocolComboBox
            // 
            this.protocolComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.protocolComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.protocolComboBox.FormattingEnabled = true;
            this.protocolComboBox.ItemHeight = 17;
            this.protocolComboBox.Location = new System.Drawing.Point(79, 22);
            this.protocolComboBox.Name = "protocolComboBox";
            this.protocolComboBox.Size = new System.Drawing.Size(186, 25);
            this.protocolComboBox.TabIndex = 12;
            // 
            // ftpWPDirectoryLabel
            // 
            this.ftpWPDirectoryLabel.AutoSize = true;
            this.ftpWPDirectoryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpWPDirectoryLabel.Location = new System.Drawing.Point(8, 110);
            this.ftpWPDirectoryLabel.Name = "ftpWPDirectoryLabel";
            this.ftpWPDirectoryLabel.Size = new System.Drawing.Size(84, 17);
            this.ftpWPDirectoryLabel.TabIndex = 15;
            this.ftpWPDirectoryLabel.Text = "WP folder:";
            // 
            // protocolLabel
            // 
            this.protocolLabel.AutoSize = true;
            this.protocolLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.protocolLabel.Location = new System.Drawing.Point(8, 25);
            this.protocolLabel.Name = "protocolLabel";
            this.protocolLabel.Size = new System.Drawing.Size(73, 17);
            this.protocolLabel.TabIndex = 16;
            this.protocolLabel.Text = "Protocol:";
            // 
            // ftpPortLabel
            // 
            this.ftpPortLabel.AutoSize = true;
            this.ftpPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpPortLabel.Location = new System.Drawing.Point(8, 82);
            this.ftpPortLabel.Name = "ftpPortLabel";
            this.ftpPortLabel.Size = new System.Drawing.Size(43, 17);
            this.ftpPortLabel.TabIndex = 14;
            this.ftpPortLabel.Text = "Port:";
            // 
            // ftpPasswordLabel
            // 
            this.ftpPasswordLabel.AutoSize = true;
            this.ftpPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpPasswordLabel.Location = new System.Drawing.Point(8, 166);
            this.ftpPasswordLabel.Name = "ftpPasswordLabel";
            this.ftpPasswordLabel.Size = new System.Drawing.Size(82, 17);
            this.ftpPasswordLabel.TabIndex = 13;
            this.ftpPasswordLabel.Text = "Password:";
            // 
            // ftpUserNameLabel
            // 
            this.ftpUserNameLabel.AutoSize = true;
            this.ftpUserNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpUserNameLabel.Location = new System.Drawing.Point(8, 138);
            this.ftpUserNameLabel.Name = "ftpUserNameLabel";
            this.ftpUserNameLabel.Size = new System.Drawing.Size(47, 17);
            this.ftpUserNameLabel.TabIndex = 12;
            this.ftpUserNameLabel.Text = "User:";
            // 
            // ftpHostLabel
            // 
            this.ftpHostLabel.AutoSize = true;
            this.ftpHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ftpHostLabel.Location = new System.Drawing.Point(8, 54);
            this.ftpHostLabel.Name = "ftpHostLabel";
            this.ftpHostLabel.Size = new System.Drawing.Size(46, 17);
            this.ftpHostLabel.TabIndex = 11;
            this.ftpHostLabel.Text = "Host:";
            // 
            // sshGroupBox
            // 
            this.sshGroupBox.Controls.Add(this.copyFromFTPButton);
            this.sshGroupBox.Controls.Add(this.sshPasswordTextBox);
            this.sshGroupBox.Controls.Add(this.sshUserTextBox);
            this.sshGroupBox.Controls.Add(this.sshPortTextBox);
            this.sshGroupBox.Controls.Add(this.sshHostTextBox);
            this.sshGroupBox.Controls.Add(this.sshPortLabel);
            this.sshGroupBox.Controls.Add(this.sshPasswordLabel);
            this.sshGroupBox.Controls.Add(this.sshUserLabel);
            this.sshGroupBox.Controls.Add(this.sshHostLabel);
            this.sshGroupBox.Location = new System.Drawing.Point(290, 12);
            this.sshGroupBox.Name = "sshGroupBox";
            this.sshGroupBox.Size = new System.Drawing.Size(272, 203);
            this.sshGroupBox.TabIndex = 3;
            this.sshGroupBox.TabStop = false;
            this.sshGroupBox.Text = "SSH";
            // 
            // copyFromFTPButton
            // 
            this.copyFromFTPButton.Location = new System.Drawing.Point(132, 174);
            this.copyFromFTPButton.Name = "copyFromFTPButton";
            this.copyFromFTPButton.Size = new System.Drawing.Size(131, 23);
            this.copyFromFTPButton.TabIndex = 16;
            this.copyFromFTPButton.Text = "Copy from SFTP (FTP)";
            this.copyFromFTPButton.UseVisualStyleBackColor = true;
            this.copyFromFTPButton.Click += new System.EventHandler(copyFromFTPButton_Click);
            // 
            // sshPasswordTextBox
            // 
            this.sshPasswordTextBox.Location = new System.Drawing.Point(77, 107);
            this.sshPasswordTextBox.Name = "sshPasswordTextBox";
            this.sshPasswordTextBox.Size = new System.Drawing.Size(186, 20);
            this.sshPasswordTextBox.TabIndex = 15;
            this.sshPasswordTextBox.UseSystemPasswordChar = true;
            this.sshPasswordTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.sshPasswordTextBox.WaterMarkText = "Water Mark";
            // 
            // sshUserTextBox
            // 
            this.sshUserTextBox.Location = new System.Drawing.Point(77, 79);
            this.sshUserTextBox.Name = "sshUserTextBox";
            this.sshUserTextBox.Size = new System.Drawing.Size(186, 20);
            this.sshUserTextBox.TabIndex = 14;
            this.sshUserTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.sshUserTextBox.WaterMarkText = "Water Mark";
            // 
            // sshPortTextBox
            // 
            this.sshPortTextBox.Location = new System.Drawing.Point(77, 51);
            this.sshPortTextBox.Name = "sshPortTextBox";
            this.sshPortTextBox.Size = new System.Drawing.Size(186, 20);
            this.sshPortTextBox.TabIndex = 13;
            this.sshPortTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.sshPortTextBox.WaterMarkText = "Water Mark";
            // 
            // sshHostTextBox
            // 
            this.sshHostTextBox.Location = new System.Drawing.Point(77, 23);
            this.sshHostTextBox.Name = "sshHostTextBox";
            this.sshHostTextBox.Size = new System.Drawing.Size(186, 20);
            this.sshHostTextBox.TabIndex = 12;
            this.sshHostTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.sshHostTextBox.WaterMarkText = "Water Mark";
            // 
            // sshPortLabel
            // 
            this.sshPortLabel.AutoSize = true;
            this.sshPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshPortLabel.Location = new System.Drawing.Point(6, 54);
            this.sshPortLabel.Name = "sshPortLabel";
            this.sshPortLabel.Size = new System.Drawing.Size(43, 17);
            this.sshPortLabel.TabIndex = 11;
            this.sshPortLabel.Text = "Port:";
            // 
            // sshPasswordLabel
            // 
            this.sshPasswordLabel.AutoSize = true;
            this.sshPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshPasswordLabel.Location = new System.Drawing.Point(6, 110);
            this.sshPasswordLabel.Name = "sshPasswordLabel";
            this.sshPasswordLabel.Size = new System.Drawing.Size(82, 17);
            this.sshPasswordLabel.TabIndex = 10;
            this.sshPasswordLabel.Text = "Password:";
            // 
            // sshUserLabel
            // 
            this.sshUserLabel.AutoSize = true;
            this.sshUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshUserLabel.Location = new System.Drawing.Point(6, 82);
            this.sshUserLabel.Name = "sshUserLabel";
            this.sshUserLabel.Size = new System.Drawing.Size(47, 17);
            this.sshUserLabel.TabIndex = 9;
            this.sshUserLabel.Text = "User:";
            // 
            // sshHostLabel
            // 
            this.sshHostLabel.AutoSize = true;
            this.sshHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sshHostLabel.Location = new System.Drawing.Point(6, 25);
            this.sshHostLabel.Name = "sshHostLabel";
            this.sshHostLabel.Size = new System.Drawing.Size(46, 17);
            this.sshHostLabel.TabIndex = 8;
            this.sshHostLabel.Text = "Host:";
            // 
            // mysqlGroupBox
            // 
            this.mysqlGroupBox.Controls.Add(this.mysqlPasswordTextBox);
            this.mysqlGroupBox.Controls.Add(this.mysqlUserTextBox);
            this.mysqlGroupBox.Controls.Add(this.mysqlDatabaseTextBox);
            this.mysqlGroupBox.Controls.Add(this.mysqlPortTextBox);
            this.mysqlGroupBox.Controls.Add(this.mysqlHostTextBox);
            this.mysqlGroupBox.Controls.Add(this.mysqlDatabaseLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPortLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlPasswordLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlUserLabel);
            this.mysqlGroupBox.Controls.Add(this.mysqlHostLabel);
            this.mysqlGroupBox.Location = new System.Drawing.Point(568, 12);
            this.mysqlGroupBox.Name = "mysqlGroupBox";
            this.mysqlGroupBox.Size = new System.Drawing.Size(274, 203);
            this.mysqlGroupBox.TabIndex = 4;
            this.mysqlGroupBox.TabStop = false;
            this.mysqlGroupBox.Text = "MySQL";
            // 
            // mysqlPasswordTextBox
            // 
            this.mysqlPasswordTextBox.Location = new System.Drawing.Point(77, 135);
            this.mysqlPasswordTextBox.Name = "mysqlPasswordTextBox";
            this.mysqlPasswordTextBox.Size = new System.Drawing.Size(186, 20);
            this.mysqlPasswordTextBox.TabIndex = 22;
            this.mysqlPasswordTextBox.UseSystemPasswordChar = true;
            this.mysqlPasswordTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.mysqlPasswordTextBox.WaterMarkText = "Water Mark";
            // 
            // mysqlUserTextBox
            // 
            this.mysqlUserTextBox.Location = new System.Drawing.Point(77, 107);
            this.mysqlUserTextBox.Name = "mysqlUserTextBox";
            this.mysqlUserTextBox.Size = new System.Drawing.Size(186, 20);
            this.mysqlUserTextBox.TabIndex = 21;
            this.mysqlUserTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.mysqlUserTextBox.WaterMarkText = "Water Mark";
            // 
            // mysqlDatabaseTextBox
            // 
            this.mysqlDatabaseTextBox.Location = new System.Drawing.Point(77, 79);
            this.mysqlDatabaseTextBox.Name = "mysqlDatabaseTextBox";
            this.mysqlDatabaseTextBox.Size = new System.Drawing.Size(186, 20);
            this.mysqlDatabaseTextBox.TabIndex = 20;
            this.mysqlDatabaseTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.mysqlDatabaseTextBox.WaterMarkText = "Water Mark";
            // 
            // mysqlPortTextBox
            // 
            this.mysqlPortTextBox.Location = new System.Drawing.Point(77, 51);
            this.mysqlPortTextBox.Name = "mysqlPortTextBox";
            this.mysqlPortTextBox.Size = new System.Drawing.Size(186, 20);
            this.mysqlPortTextBox.TabIndex = 19;
            this.mysqlPortTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.mysqlPortTextBox.WaterMarkText = "Water Mark";
            // 
            // mysqlHostTextBox
            // 
            this.mysqlHostTextBox.Location = new System.Drawing.Point(77, 23);
            this.mysqlHostTextBox.Name = "mysqlHostTextBox";
            this.mysqlHostTextBox.Size = new System.Drawing.Size(186, 20);
            this.mysqlHostTextBox.TabIndex = 18;
            this.mysqlHostTextBox.WaterMarkColor = System.Drawing.Color.Gray;
            this.mysqlHostTextBox.WaterMarkText = "Water Mark";
            // 
            // mysqlDatabaseLabel
            // 
            this.mysqlDatabaseLabel.AutoSize = true;
            this.mysqlDatabaseLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlDatabaseLabel.Location = new System.Drawing.Point(6, 82);
            this.mysqlDatabaseLabel.Name = "mysqlDatabaseLabel";
            this.mysqlDatabaseLabel.Size = new System.Drawing.Size(82, 17);
            this.mysqlDatabaseLabel.TabIndex = 17;
            this.mysqlDatabaseLabel.Text = "Database:";
            // 
            // mysqlPortLabel
            // 
            this.mysqlPortLabel.AutoSize = true;
            this.mysqlPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlPortLabel.Location = new System.Drawing.Point(6, 54);
            this.mysqlPortLabel.Name = "mysqlPortLabel";
            this.mysqlPortLabel.Size = new System.Drawing.Size(43, 17);
            this.mysqlPortLabel.TabIndex = 16;
            this.mysqlPortLabel.Text = "Port:";
            // 
            // mysqlPasswordLabel
            // 
            this.mysqlPasswordLabel.AutoSize = true;
            this.mysqlPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlPasswordLabel.Location = new System.Drawing.Point(6, 138);
            this.mysqlPasswordLabel.Name = "mysqlPasswordLabel";
            this.mysqlPasswordLabel.Size = new System.Drawing.Size(82, 17);
            this.mysqlPasswordLabel.TabIndex = 15;
            this.mysqlPasswordLabel.Text = "Password:";
            // 
            // mysqlUserLabel
            // 
            this.mysqlUserLabel.AutoSize = true;
            this.mysqlUserLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlUserLabel.Location = new System.Drawing.Point(6, 110);
            this.mysqlUserLabel.Name = "mysqlUserLabel";
            this.mysqlUserLabel.Size = new System.Drawing.Size(47, 17);
            this.mysqlUserLabel.TabIndex = 14;
            this.mysqlUserLabel.Text = "User:";
            // 
            // mysqlHostLabel
            // 
            this.mysqlHostLabel.AutoSize = true;
            this.mysqlHostLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.mysqlHostLabel.Location = new System.Drawing.Point(6, 25);
            this.mysqlHostLabel.Name = "mysqlHostLabel";
            this.mysqlHostLabel.Size = new System.Drawing.Size(46, 17);
            this.mysqlHostLabel.TabIndex = 13;
            this.mysqlHostLabel.Text = "Host:";
            // 
            // WPSettingsConfiguratorView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(852, 254);
            this.Controls.Add(this.mysqlGroupBox);
            this.Controls.Add(this.sshGroupBox);
            this.Controls.Add(this.ftpGroupBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.saveButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WPSettingsConfiguratorView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configure Settings";
            this.ftpGroupBox.ResumeLayout(false);
            this.ftpGroupBox.PerformLayout();
            this.sshGroupBox.ResumeLayout(false);
            this.sshGroupBox.PerformLayout();
            this.mysqlGroupBox.ResumeLayout(false);
            this.mysqlGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
