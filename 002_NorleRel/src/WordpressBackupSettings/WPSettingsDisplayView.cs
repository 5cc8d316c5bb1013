/*
 * A UserControl that shows the SSH, FTP and MySQL connection settings read-only: one label per
 * value, plus a disabled protocol combo box. These are filled through the display-view setters.
 * Text values are cut with StringTrunkator before display, and passwords are replaced by a fixed
 * mask. Every setter ignores its isHint flag. The Configure button opens a modal configurator
 * dialog over a fresh model, then builds a second presenter over that same model and this control.
 */
namespace NorleRel.WordpressBackupSettings
{
    using System;
    using System.Windows.Forms;

    using NorleRel;
    using Utils;

    public partial class WPSettingsDisplayView : UserControl, IWPSettingsDisplayView
    {
        private GroupBox ftpGroupBox;
        private Label ftpHostLabel;
        private Label ftpUserNameLabel;
        private Label ftpPasswordLabel;
        private Label ftpPortLabel;
        private Button configureButton;
        private GroupBox sshGroupBox;
        private Label sshPortLabel;
        private Label sshPasswordLabel;
        private Label sshUserLabel;
        private Label sshHostLabel;
        private GroupBox mysqlGroupBox;
        private Label mysqlPortLabel;
        private Label mysqlPasswordLabel;
        private Label mysqlUserLabel;
        private Label mysqlHostLabel;
        private Label mysqlDatabaseLabel;
        private Label ftpUserNameTextLabel;
        private Label ftpPasswordTextLabel;
        private Label ftpPortTextLabel;
        private Label ftpHostTextLabel;
        private Label sshHostTextLabel;
        private Label sshPortTextLabel;
        private Label sshUserTextLabel;
        private Label sshPasswordTextLabel;
        private Label mysqlDatabaseTextLabel;
        private Label mysqlPasswordTextLabel;
        private Label mysqlUserTextLabel;
        private Label mysqlPortTextLabel;
        private Label mysqlHostTextLabel;
        private Label protocolLabel;
        private ComboBox protocolComboBox;
        private Label ftpWPDirectoryLabel;
        private Label ftpWPDirectoryTextLabel;

        public WPSettingsDisplayView()
        {
            this.InitializeComponent();
        }

        public void SetSSHHostName(string host, bool isHint)
        {
            // Host names are cut to 13 characters. The user name setters in this control use the
            // same limit.
            this.sshHostTextLabel.Text = StringTrunkator.Truncate(host, 13);
        }

        public void SetSSHPort(uint port)
        {
            // Ports are shown in full as decimal text, with no truncation.
            this.sshPortTextLabel.Text = port.ToString();
        }

        public void SetSSHUserName(string user, bool isHint)
        {
            this.sshUserTextLabel.Text = StringTrunkator.Truncate(user, 13);
        }

        public void SetSSHPassword(string password, bool isHint)
        {
            // The password argument is never read. The label always shows the same seven-asterisk
            // mask, so neither the length nor the content of the real password reaches the screen.
            this.sshPasswordTextLabel.Text = StringTrunkator.Truncate("*******");
        }

        public void SetFTPHostName(string host, bool isHint)
        {
            this.ftpHostTextLabel.Text = StringTrunkator.Truncate(host, 13);
        }

        public void SetFTPPassword(string password, bool isHint)
        {
            this.ftpPasswordTextLabel.Text = StringTrunkator.Truncate("*******");
        }

        public void SetFTPPort(uint port)
        {
            this.ftpPortTextLabel.Text = port.ToString();
        }


        public void SetFTPUserName(string user, bool isHint)
        {
            this.ftpUserNameTextLabel.Text = StringTrunkator.Truncate(user, 13);
        }

        public void SetFTPWPDirectory(string wpDirectory, bool isHint)
        {
            // The directory gets a shorter 10-character limit, unlike the 13 used for hosts and
            // users.
            this.ftpWPDirectoryTextLabel.Text = StringTrunkator.Truncate(wpDirectory, 10);
        }


        public void SetFTPProtocol(WinSCP.Protocol proto)
        {
            // The combo box is disabled in the designer and only displays a value. It is emptied
            // and given the one upper-cased protocol name (for example Sftp becomes "SFTP"), so
            // repeated calls never pile up items and index 0 is always that name.
            this.protocolComboBox.Items.Clear();
            this.protocolComboBox.Items.Add(proto.ToString().ToUpper());
            this.protocolComboBox.SelectedIndex = 0;
        }


        public void SetMySQLDatabaseName(string database, bool isHint)
        {
            // Unlike the other text setters, the database name uses Truncate's default length
            // rather than an explicit one.
            this.mysqlDatabaseTextLabel.Text = StringTrunkator.Truncate(database);
        }

        public void SetMySQLHostName(string host, bool isHint)
        {
            this.mysqlHostTextLabel.Text = StringTrunkator.Truncate(host, 13);
        }

        public void SetMySQLPort(uint port)
        {
            this.mysqlPortTextLabel.Text = port.ToString();
        }

        public void SetMySQLPassword(string password, bool isHint)
        {
            this.mysqlPasswordTextLabel.Text = StringTrunkator.Truncate("*******");
        }

        public void SetMySQLUserName(string user, bool isHint)
        {
            this.mysqlUserTextLabel.Text = StringTrunkator.Truncate(user, 13);
        }

        private void configureButton_Click(object sender, EventArgs e)
        {
            // A new model is built on each click, so the dialog starts from what that model
            // provides, not from the text shown in this control.
            var model = new WPSettingsModel();
            var configView = new WPSettingsConfiguratorView();
            var presenter = new WPSettingsPresenter(model, configView);
            // ShowDialog blocks until the dialog closes, so the disposal and the presenter below
            // run only after editing ends. The dialog is disposed by hand because a form shown
            // modally is not disposed when it closes.
            configView.ShowDialog();
            configView.Dispose();

            // Show what is stored now (saved edits, or the unchanged values after Cancel).
            new WPSettingsPresenter(model, this);
        }
    }
}
