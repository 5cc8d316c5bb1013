/*
 * Builds the application's main window, which mostly lives in the notification area and wires four
 * tabs to their presenters. The constructor attaches a tray menu, reads a start-minimized switch,
 * creates the Status, Settings, Cloud Backup and Help views, and hooks the version checker and
 * licence controller before starting the licence check. Minimising or closing the window hides it
 * rather than ending the program; only the tray Exit item or a Windows shutdown lets it close.
 * SetVisibleCore and the loadMinimized flag together keep the first show hidden when the switch is
 * given, while the window handle still gets created.
 */
namespace Container
{
    using System;
    using System.Windows.Forms;
    using Utils;
    using Utils = global::Utils;
    using Container.HelpControl;
    using Container.StatusControl;
    using Container.SettingsControl;
    using Container.CloudBackupControl;

    public class MainForm : BaseFontForm
    {
        /// <summary>
        /// Matched with Contains against the first argument only, so any first argument holding
        /// this text starts the window hidden; later arguments are ignored.
        /// </summary>
        private const string MinimizedKey = "-minimized";
        /// <summary>
        /// Read once by the constructor when the tray menu is built, so changing these afterwards
        /// does not rename existing menu items.
        /// </summary>
        public static string ShowApplicationText = "Show Application...";
        public static string ExitText = "Exit";

        private TabPage statusTab;
        private TabPage settingsTab;
        private TabPage cloudBackupTab;

        public TabControl mainTabControl;
        public TabPage aboutTab;
        public NotifyIcon notifyIcon;

        /// <summary>
        /// Set by the constructor and consumed by the first SetVisibleCore call, which clears it so
        /// later shows behave normally.
        /// </summary>
        private bool loadMinimized = false;
        /// <summary>
        /// Only the Exit menu item sets this; MainForm_FormClosing cancels every other close except
        /// a Windows shutdown.
        /// </summary>
        private bool allowClose = false;
        private ToolStripItem showToolStripItem = null;
        private ToolStripItem exitToolStripItem = null;
        private NewVersionChecker versionChecker = null;
        private SystemInfo sysInfo = null;        
        /// <summary>
        /// Owns the notify icon and the tray menu, so disposing it in Dispose also removes the tray
        /// icon.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
        /// <summary>
        /// The Settings tab's height in InitializeComponent.
        /// </summary>
        private const int DesignerSettingsTabHeight = 226;

        public MainForm(SystemInfo sysInfo
            ,BackupControllerBase backupController
            ,LicenseController licenseController
            ,NewVersionChecker versionChecker
            )
        {
            InitializeComponent();

            // The menu is created inside components so it is disposed together with the form.
            var menu = new ContextMenuStrip(this.components);
            this.showToolStripItem = menu.Items.Add(MainForm.ShowApplicationText);
            this.exitToolStripItem = menu.Items.Add(MainForm.ExitText);
            this.showToolStripItem.Click += new EventHandler(showToolStripItem_Click);
            this.exitToolStripItem.Click += new EventHandler(exitToolStripItem_Click);
            this.notifyIcon.ContextMenuStrip = menu;

            // A null or empty argument array leaves loadMinimized false and the window shows
            // normally.
            if (sysInfo.Args != null)
            {
                if (sysInfo.Args.Length > 0)
                {
                    if (sysInfo.Args[0].Contains(MinimizedKey))
                    {
                        this.loadMinimized = true;
                    }
                }
            }

            this.versionChecker = versionChecker;
            // The handler stays attached for the form's lifetime and runs each time the checker
            // reports.
            versionChecker.VersionChecked += newVersionChecker_VersionChecked;

            this.notifyIcon.Icon = Resources.TalviNor;
            this.notifyIcon.Text = sysInfo.BalloonTitle;
            this.Icon = Resources.TalviNor;
            this.Text = sysInfo.MainFormText;
            this.sysInfo = sysInfo;

            // An empty size means no custom size, so the designer ClientSize of 468 by 245 stays.
            if (sysInfo.CustomMainFormSize != System.Drawing.Size.Empty)
            {
                this.Size = sysInfo.CustomMainFormSize;
            }

            // Tab pages take their real size once the tab control has a handle (Mono sizes them
            // only then); the Settings view's splitter below is placed against that size.
            IntPtr tabControlHandle = this.mainTabControl.Handle;

            // Create and attach Status tab
            StatusView statusView = CreateStatusView(backupController);
            this.statusTab.Controls.Add(statusView);

            SettingsView settingsView = CreateSettingsView(backupController);
            this.settingsTab.Controls.Add(settingsView);

            // Zero means the designer splitter position is kept. The custom distance is meant for
            // the page at its designer height; the fixed lower panel leaves what the page has grown
            // since to the upper one.
            if (sysInfo.CustomSplitterDistance != 0)
            {
                // For example, with a custom distance of 120 and a Settings page that has grown to
                // 300 pixels, the splitter goes to 120 + 300 - 226 = 194, keeping the lower panel
                // at its designer height.
                settingsView.splitContainer1.SplitterDistance = sysInfo.CustomSplitterDistance
                    + this.settingsTab.Height - DesignerSettingsTabHeight;
            }

            // Create and attach Cloud Backup tab
            var cloudBackupControl = new CloudBackupControl.CloudBackupControl();
            cloudBackupControl.Dock = DockStyle.Fill;
            this.cloudBackupTab.Controls.Add(cloudBackupControl);

            // Create and attach Help tab
            var helpView = new HelpView();
            var helpModel = new HelpModel(sysInfo, Resources.AboutPageIcon3, this.versionChecker);
            var helpPresenter = new HelpPresenter(helpModel, helpView, this, this.notifyIcon, licenseController, sysInfo);

            helpView.Dock = DockStyle.Fill;
            this.aboutTab.Controls.Add(helpView);            

            // Both handlers are attached before StartChecking below, so the first result from the
            // licence controller already reaches the Help model.
            licenseController.ProcessingAllowed += helpModel.licenseController_ProcessingAllowed;
            licenseController.ProcessingDisallowed += helpModel.licenseController_ProcessingDisallowed;

            licenseController.StartChecking();
        }

        private StatusView CreateStatusView(BackupControllerBase backupController)
        {
            var statusView = new StatusView();
            // Creates the view's handle before the presenter binds to it.
            statusView.CreateControl();

            var statusModel = new StatusModel(backupController);
            var statusPresenter = new StatusPresenter(statusModel, statusView);
            
            statusView.Dock = DockStyle.Fill;
            this.statusTab.Controls.Add(statusView);

            // Hands the model to the backup controller so controller activity can update what the
            // Status tab shows.
            backupController.SetStatusModel(statusModel);

            return statusView;
        }

        private SettingsView CreateSettingsView(BackupControllerBase backupController)
        {
            var settingsView = new SettingsView();
            settingsView.CreateControl();

            // A custom control replaces the settings group only when the system info supplies one;
            // otherwise the view keeps its own content.
            if (sysInfo.CustomSettingsControl != null)
            {
                settingsView.SetCustomSettingsControl(sysInfo.CustomSettingsControl);
                settingsView.SetCustomSettingsGroupBoxName(sysInfo.CustomBackupSettingsGroupBoxName);
            }

            var settingsModel = new SettingsModel(sysInfo);
            var settingsPresenter = new SettingsPresenter(settingsModel, settingsView);

            settingsView.Dock = DockStyle.Fill;
            this.settingsTab.Controls.Add(settingsView);

            // Gives the controller the same model instance the Settings presenter edits.
            backupController.SetSettingsModel(settingsModel);

            return settingsView;
        }

        protected override void WndProc(ref Message message)
        {
            // When ProgramRunner.WM_SHOWFIRSTINSTANCE arrives the window is brought forward; the
            // message still goes on to base handling like every other.
            if (message.Msg == ProgramRunner.WM_SHOWFIRSTINSTANCE)
            {
                this.ShowWindow();
            }

            base.WndProc(ref message);
        }

        public void ShowWindow()
        {
            WinApi.ShowToFront(this.Handle);
        }

        /// <summary>
        /// Declared async void as an event handler, so the catch below is what keeps a failed
        /// update from escaping as an unhandled exception.
        /// </summary>
        private async void newVersionChecker_VersionChecked(object sender, VersionCheckedEventArgs e)
        {
            // Remember when
            ConfigProvider.Instance.LastVersionCheckTime = DateTime.Now;

            // The check time is recorded even when no newer version exists; only an available
            // version starts the updater.
            if (e.VersionCheckInfo.NewVersionAvailable)
            {
                try
                {
                    string deployUrl = this.sysInfo.DeployUrl;

                    // Exceptions thrown while the update is awaited also land in the catch, since
                    // they surface at this await.
                    await Utils.Updater.Updater.Instance.Update(sysInfo.AppId, deployUrl, e.VersionCheckInfo.NewVersionName);
                }
                catch (Exception ex)
                {
                    Logger.Error("newVersionChecker_VersionChecked: update failed: {0}", ex.Message);
                    Logger.Error("newVersionChecker_VersionChecked: update failed: {0}", ex.StackTrace);
                    Logger.Error("newVersionChecker_VersionChecked: update failed: {0}", ex.ToString());
                }
            }
        }
       
        private void MainForm_Resize(object sender, EventArgs e)
        {
            // check if the form is minimized
            if (FormWindowState.Minimized == this.WindowState)
            {
                // Hiding a minimised window takes it off the taskbar; the tray icon remains the
                // way back.
                this.Hide();

                // First check if minimized notification wasn't shown before, and if not create and set it to false (this will happen on 1st time tray event)
                // This is required for updated versions to since new setting will not be in the file, and the if will throw runtime exception
                if (!ConfigProvider.Instance.MinimizeNotificationShown_IsSet())
                {
                    ConfigProvider.Instance.MinimizeNotificationShown = false;
                }

                if (!ConfigProvider.Instance.MinimizeNotificationShown)
                {
                    // The balloon stays for 10000 milliseconds and appears only the first time the
                    // flag is false, which is then stored as true.
                    this.notifyIcon.ShowBalloonTip(10000, sysInfo.BalloonTitle, sysInfo.BalloonStillRunningText, ToolTipIcon.Info);                    
                    ConfigProvider.Instance.MinimizeNotificationShown = true;
                }                
            }
        }

        /// <summary>
        /// Closing is cancelled unless Exit set allowClose or Windows is ending the session, so the
        /// title-bar close only hides the form. The close balloon has its own flag and is shown
        /// once, independently of the minimise balloon.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.allowClose && e.CloseReason != CloseReason.WindowsShutDown)
            {
                // Cancelling keeps the process alive; the form is only hidden and can be reopened
                // from the tray.
                e.Cancel = true;

                this.Hide();

                // First check if minimized notification wasn't shown before, and if not create and set it to false (this will happen on 1st time tray event)
                // This is required for updated versions to since new setting will not be in the file, and the if will throw runtime exception
                if (!ConfigProvider.Instance.CloseNotificationShown_IsSet())
                {
                    ConfigProvider.Instance.CloseNotificationShown = false;
                }

                if (!ConfigProvider.Instance.CloseNotificationShown)
                {
                    // Uses the same title and text as the minimise balloon, but it is tracked by
                    // its own flag.
                    this.notifyIcon.ShowBalloonTip(10000, sysInfo.BalloonTitle, sysInfo.BalloonStillRunningText, ToolTipIcon.Info);
                    ConfigProvider.Instance.CloseNotificationShown = true;
                }
            }
        }
      
        protected override void SetVisibleCore(bool value)
        {
            if (this.loadMinimized)
            {
                this.loadMinimized = false;
                // The first visibility request is turned into a hidden one, while the handle is
                // still created so the form can receive window messages such as the
                // show-first-instance one.
                value = false;

                if (!this.IsHandleCreated)
                {
                    this.CreateHandle();
                }
            }

            base.SetVisibleCore(value);
        }

        private void exitToolStripItem_Click(object sender, EventArgs e)
        {
            // Must be set before Close, or MainForm_FormClosing would cancel this close as well.
            this.allowClose = true;

            this.Close();
        }

        private void showToolStripItem_Click(object sender, EventArgs e)
        {
            this.ShowRoutine();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            this.ShowRoutine();
        }

        private void ShowRoutine()
        {
            // Show comes first because the window is hidden; setting Normal then restores it if it
            // was minimised, and BringToFront raises it above other windows.
            this.Show();

            this.WindowState = FormWindowState.Normal;

            this.BringToFront();
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.mainTabControl = new System.Windows.Forms.TabControl();
            this.statusTab = new System.Windows.Forms.TabPage();
            this.settingsTab = new System.Windows.Forms.TabPage();
            this.cloudBackupTab = new System.Windows.Forms.TabPage();
            this.aboutTab = new System.Windows.Forms.TabPage();
            this.mainTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.statusTab);
            this.mainTabControl.Controls.Add(this.settingsTab);
            this.mainTabControl.Controls.Add(this.cloudBackupTab);
            this.mainTabControl.Controls.Add(this.aboutTab);
            this.mainTabControl.Location = new System.Drawing.Point(3, 3);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTabControl.TabIndex = 0;
            // 
            // statusTab
            // 
            this.statusTab.BackColor = System.Drawing.SystemColors.Control;
            this.statusTab.Location = new System.Drawing.Point(4, 22);
            this.statusTab.Name = "statusTab";
            this.statusTab.Padding = new System.Windows.Forms.Padding(3);
            this.statusTab.Size = new System.Drawing.Size(456, 215);
            this.statusTab.TabIndex = 0;
            this.statusTab.Text = "Status";
            // 
            // settingsTab
            // 
            this.settingsTab.BackColor = System.Drawing.SystemColors.Control;
            this.settingsTab.Location = new System.Drawing.Point(4, 22);
            this.settingsTab.Name = "settingsTab";
            this.settingsTab.Padding = new System.Windows.Forms.Padding(3);
            this.settingsTab.Size = new System.Drawing.Size(456, 226);
            this.settingsTab.TabIndex = 1;
            this.settingsTab.Text = "Settings";
            // 
            // cloudBackupTab
            // 
            this.cloudBackupTab.BackColor = System.Drawing.SystemColors.Control;
            this.cloudBackupTab.Location = new System.Drawing.Point(4, 22);
            this.cloudBackupTab.Name = "cloudBackupTab";
            this.cloudBackupTab.Padding = new System.Windows.Forms.Padding(3);
            this.cloudBackupTab.Size = new System.Drawing.Size(456, 226);
            this.cloudBackupTab.TabIndex = 2;
            this.cloudBackupTab.Text = "Cloud Backup";

            // 
            // aboutTab
            // 
            this.aboutTab.BackColor = System.Drawing.SystemColors.Control;
            this.aboutTab.Location = new System.Drawing.Point(4, 22);
            this.aboutTab.Name = "aboutTab";
            this.aboutTab.Size = new System.Drawing.Size(456, 226);
            this.aboutTab.TabIndex = 3;
            this.aboutTab.Text = "Help";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(468, 245);
            this.Controls.Add(this.mainTabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.mainTabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
