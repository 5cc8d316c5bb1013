namespace Container
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Utils;

    /// <summary>
    /// Starts a program built on the container: asks the program for its SystemInfo, keeps a single
    /// instance running, prepares the settings, the licence and the version checker, joins the
    /// licence to the backup loop and runs the main window.
    /// </summary>
    public class ProgramRunner
    {
        /// <summary>
        /// The message a second instance broadcasts so the first one shows its window. It stays -1,
        /// a value no window message has, when the Windows call is absent (Mono).
        /// </summary>
        public static int WM_SHOWFIRSTINSTANCE = -1;

        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;

        public event EventHandler<InitInfoEventArgs> InitInfoRequired;

        public void Run()
        {
            Logger.Trace("ProgramRunner.Run begin");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The program's name keys both the mutex and the message, so each program has its own
            // single instance.
            string programName = Assembly.GetEntryAssembly().GetName().Name;
            WM_SHOWFIRSTINSTANCE = RegisterShowFirstInstanceMessage(programName);

            bool createdNew;
            using (Mutex singleInstanceMutex = new Mutex(true, "Local\\" + programName + "_SingleInstance", out createdNew))
            {
                if (!createdNew)
                {
                    Logger.Trace("ProgramRunner.Run: {0} is already running; asking it to show itself", programName);
                    PostShowFirstInstance();
                    return;
                }

                RunFirstInstance();
                singleInstanceMutex.ReleaseMutex();
            }

            Logger.Trace("ProgramRunner.Run end");
        }

        /// <summary>
        /// Prepares the settings, the licence and the version checker, joins the licence to the
        /// backup loop and runs the main window until the program exits.
        /// </summary>
        private void RunFirstInstance()
        {
            // Settings are prepared (and migrated from 2.1) before the program's own models read or
            // write them in InitInfoRequired.
            ConfigProvider.Instance.Initialize();

            SystemInfo sysInfo = new SystemInfo();
            InitInfoRequired?.Invoke(this, new InitInfoEventArgs { Info = sysInfo });

            BackupControllerBase backupController = sysInfo.BackupController;
            LicenseController licenseController = new LicenseController();

            // The old 2.1 settings defaults (Properties/Settings.Designer.cs) apply until a value is
            // stored.
            if (!ConfigProvider.Instance.LastVersionCheckTime_IsSet())
            {
                ConfigProvider.Instance.LastVersionCheckTime = DateTime.Parse("2000-01-01");
            }

            if (!ConfigProvider.Instance.VersionCheckPeriod_IsSet())
            {
                ConfigProvider.Instance.VersionCheckPeriod = TimeSpan.Parse("12:00:00");
            }

            NewVersionChecker versionChecker = new NewVersionChecker(
                sysInfo.DeployUrl,
                ConfigProvider.Instance.LastVersionCheckTime,
                ConfigProvider.Instance.VersionCheckPeriod,
                sysInfo.AppCode);
            versionChecker.LicenseRequestor = () => licenseController.GetLicenseInfo().LicenseType;
            versionChecker.BackupDirectorySizeMbsRequestorAsync = backupController.GetTotalBackupDirectorySizeMbsAsync;

            licenseController.ProcessingAllowed += (o, e) => backupController.StartBackupOperations();
            licenseController.ProcessingDisallowed += (o, e) => backupController.StopBackupOperationsDueInvalidLicense(sysInfo.LicenseExpiredActionMessage);

            MainForm mainForm = new MainForm(sysInfo, backupController, licenseController, versionChecker);
            Application.Run(mainForm);

            // The tray icon leaves with the window; left to the finalizer it outlives the display
            // (under Mono the exit then hangs).
            mainForm.notifyIcon.Dispose();
        }

        private static int RegisterShowFirstInstanceMessage(string programName)
        {
            try
            {
                int message = (int)RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|" + programName);
                return message == 0 ? -1 : message;
            }
            catch (Exception ex)
            {
                // user32 is absent under Mono: the handshake is off, the start goes on.
                Logger.Trace("ProgramRunner.RegisterShowFirstInstanceMessage: {0}", ex.Message);
                return -1;
            }
        }

        private static void PostShowFirstInstance()
        {
            try
            {
                if (WM_SHOWFIRSTINSTANCE != -1)
                {
                    PostMessage(HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                Logger.Trace("ProgramRunner.PostShowFirstInstance: {0}", ex.Message);
            }
        }

        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string message);

        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
    }
}
