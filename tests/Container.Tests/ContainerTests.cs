// The container's jobs: the start (window, tabs, trial, first backup, single instance), the
// settings file and its 2.1 migration, the Status tab's model and the backup loop's rules, the
// licence expiry and the friendly errors. Each test gets its own settings and data folders
// (XDG_CONFIG_HOME / XDG_DATA_HOME, which Mono reads on every call). The window tests need a
// display (xvfb-run).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Container;
using Container.SettingsControl;
using Container.StatusControl;
using Xunit;

// The settings folders are process-wide, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so each test gets a new temporary root, and the
/// constructor points the XDG variables at subfolders of it.
/// </summary>
public class ContainerTests : IDisposable
{
    /// <summary>
    /// The GUID in "N" format is 32 hex digits without dashes, which gives a folder name unique to
    /// this test instance.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "container-tests-" + Guid.NewGuid().ToString("N"));
    readonly string destination;

    public ContainerTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
        // Only the path is built here. The controller's test backups and the disk checks work
        // inside this folder.
        destination = Path.Combine(root, "backups");
    }

    public void Dispose()
    {
        // Only IOException is swallowed, for example when a file under the root is still open. Any
        // other exception from the recursive delete fails the test.
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    /// <summary>
    /// Replaces the real backup with writing a file of 1000 'x' characters for each call. Backups
    /// counts the calls, and Failure lets a test make the backup throw.
    /// </summary>
    class TestController : BackupControllerBase
    {
        public int Backups;
        public Exception Failure;

        public TestController() : base(new TestDetector()) { }

        public override Task MakeBackupAsync()
        {
            // Thrown from the call itself before any file is written, so a failing run leaves
            // Backups and the folder unchanged.
            if (Failure != null) throw Failure;
            // Interlocked, because the backup loop calls this off the test thread. n numbers the
            // files backup1.txt, backup2.txt and so on, and each holds the 1000 bytes that the
            // Status test expects.
            int n = Interlocked.Increment(ref Backups);
            File.WriteAllText(Path.Combine(settingsModel.BackupDestination, "backup" + n + ".txt"), new string('x', 1000));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Oldest by write time, or null for an empty folder because of FirstOrDefault. In the
        /// trimming test this returns oldest.bak, which is dated ten days back, before recent.bak.
        /// </summary>
        public override string GetOldestBackupFile() =>
            new DirectoryInfo(settingsModel.BackupDestination).GetFiles()
                .OrderBy(f => f.LastWriteTime).Select(f => f.FullName).FirstOrDefault();
    }

    /// <summary>
    /// Only a TimeoutException gets a friendly text, and only that case returns true. Every other
    /// exception gives an empty message.
    /// </summary>
    class TestDetector : BackupExceptionDetector
    {
        public override bool TryGetFriendlyMessage(Exception ex, out string message)
        {
            message = ex is TimeoutException ? "Please start the source application" : string.Empty;
            return ex is TimeoutException;
        }
    }

    // The models joined to the controller as MainForm joins them.
    (TestController, StatusModel, SettingsModel) Join()
    {
        var controller = new TestController();
        // The settings carry the test's own destination, so backups and free-space figures come
        // from the temporary folder.
        var settings = new SettingsModel(new SystemInfo()) { BackupDestination = destination };
        var status = new StatusModel(controller);
        controller.SetSettingsModel(settings);
        controller.SetStatusModel(status);
        return (controller, status, settings);
    }

    /// <summary>
    /// Allows five seconds either way, because the code under test reads the clock at a slightly
    /// different moment than the test does.
    /// </summary>
    static void AssertNear(DateTime expected, DateTime actual) =>
        Assert.InRange(actual, expected - TimeSpan.FromSeconds(5), expected + TimeSpan.FromSeconds(5));

    static void WaitFor(Func<bool> condition, string what)
    {
        // Polls at most 300 times at 100 ms, about 30 seconds. The assert after the loop checks
        // once more, so a condition that turns true on the last sleep still passes.
        for (int i = 0; i < 300 && !condition(); i++) Thread.Sleep(100);
        Assert.True(condition(), "timed out waiting for " + what);
    }

    // Runs ProgramRunner as Program.cs does, on its own UI thread, until the test leaves it.
    class RunningProgram
    {
        /// <summary>
        /// Built before the runner starts, so that Fill can hand this controller over when the
        /// runner asks for its start info.
        /// </summary>
        public readonly TestController Controller = new TestController();
        public MainForm Form;
        readonly Thread thread;

        public RunningProgram()
        {
            var runner = new ProgramRunner();
            runner.InitInfoRequired += (o, e) => Fill(e.Info, Controller);
            thread = new Thread(runner.Run);
            // Windows Forms needs a single-threaded apartment on the thread that runs its message
            // loop.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The condition also stores the found window in Form, so Form is set once the wait
            // succeeds.
            WaitFor(() => (Form = Application.OpenForms.OfType<MainForm>().FirstOrDefault()) != null, "the main window");
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It finds the tab page by its caption, where Single
        /// throws if there is no such page or more than one, and returns the text of every label
        /// nested at any depth.
        /// </summary>
        public string[] Labels(string tab) => (string[])Form.Invoke(new Func<string[]>(() =>
            Form.mainTabControl.TabPages.Cast<TabPage>().Single(t => t.Text == tab)
                .Controls.Cast<Control>().SelectMany(Descendants).OfType<Label>().Select(l => l.Text).ToArray()));

        /// <summary>
        /// Gives the control itself followed by all of its children, depth first.
        /// </summary>
        static Control[] Descendants(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Descendants)).ToArray();

        // Leaves through the tray menu's Exit, then stops the loop the process would have ended.
        public void Exit()
        {
            // Items[1] is taken as the Exit item. The click runs through Invoke because the menu
            // belongs to the UI thread.
            Form.Invoke(new Action(() => Form.notifyIcon.ContextMenuStrip.Items[1].PerformClick()));
            // Gives the UI thread 20 seconds to return from the runner.
            Assert.True(thread.Join(20000), "the program did not end");
            // Errors from stopping are ignored, because this runs in finally blocks where a new
            // exception would replace the test's own failure.
            try { Controller.StopBackupOperationsDueInvalidLicense("test over"); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Supplies the start info that ProgramRunner requests through InitInfoRequired, with the test
    /// controller in place of a real one.
    /// </summary>
    static void Fill(SystemInfo info, BackupControllerBase controller)
    {
        info.BackupController = controller;
        info.Args = new string[0];
        info.MainFormText = info.BalloonTitle = "TestApp";
        info.BalloonStillRunningText = "TestApp is still running!";
        // The expiry test waits for this text with a period added on the Status tab.
        info.LicenseExpiredActionMessage = "Backup is not performed";
        // A loopback address, so no update request leaves the machine.
        info.DeployUrl = "http://127.0.0.1:9/deploy/app";
        info.CopyrightText = "TestApp";
    }

    [Fact]
    public void Start_ShowsTheFourTabs_BeginsTheTrial_RunsTheFirstBackupAtOnce_AndKeepsOneInstance()
    {
        // Set before the start, so the first backup writes into the test's folder.
        ConfigProvider.Instance.BackupDestination = destination;
        // Taken before the program starts, so the trial's 30-day expiry should fall within five
        // seconds of this time plus 30 days.
        DateTime started = DateTime.Now;
        // The backup loop's events reach the window from another thread: only Invoke may touch it.
        Control.CheckForIllegalCrossThreadCalls = true;
        var program = new RunningProgram();
        try
        {
            Assert.Equal("TestApp", (string)program.Form.Invoke(new Func<string>(() => program.Form.Text)));
            Assert.Equal(new[] { "Status", "Settings", "Cloud Backup", "Help" },
                program.Form.mainTabControl.TabPages.Cast<TabPage>().Select(t => t.Text));

            // The licence check starts a 30-day trial, which starts the loop: the first backup is
            // due at once and the next one a period (3 days by default) after it started.
            WaitFor(() => program.Labels("Status").Contains("Backup complete. Waiting for the next backup."), "the first backup");
            Assert.Equal(1, program.Controller.Backups);
            // A new LicenseController reads back the licence that the running program stored.
            LicenseInfo licence = new LicenseController().GetLicenseInfo();
            Assert.Equal(LicenseController.LicenseType.Trial, licence.LicenseType);
            AssertNear(started + TimeSpan.FromDays(30), licence.ExpireDateTime);
            AssertNear(ConfigProvider.Instance.LastBackupAt + TimeSpan.FromDays(3), ConfigProvider.Instance.NextBackupAt);
            Assert.Contains(program.Labels("Help"), l => l.StartsWith("Trial license; expires on"));

            // A second start asks the first to show itself and ends without opening anything.
            bool secondStarted = false;
            var second = new ProgramRunner();
            // The flag is set only if the second runner gets as far as asking for its start info.
            second.InitInfoRequired += (o, e) => secondStarted = true;
            var secondThread = new Thread(second.Run);
            secondThread.Start();
            // The second runner has ten seconds to end on its own.
            Assert.True(secondThread.Join(10000));
            Assert.False(secondStarted);
            // Registered window messages lie in the range 0xC000 to 0xFFFF, and the test also
            // accepts -1.
            Assert.True(ProgramRunner.WM_SHOWFIRSTINSTANCE == -1 || ProgramRunner.WM_SHOWFIRSTINSTANCE >= 0xC000);
        }
        finally
        {
            program.Exit();
            // The flag is static and global, so it is reset here to keep later tests from having
            // their cross-thread calls checked.
            Control.CheckForIllegalCrossThreadCalls = false;
        }
    }

    [Fact]
    public void ExpiredLicence_StopsBackupsWithTheAppsMessage()
    {
        ConfigProvider.Instance.BackupDestination = destination;
        // A trial that expired 31 days ago, one day past the 30-day trial length.
        var expired = new LicenseInfo(LicenseController.LicenseType.Trial, DateTime.Now - TimeSpan.FromDays(31));
        // The method is not public, so it is reached through reflection, and the licence is stored
        // before the program starts so the program meets it at once.
        typeof(LicenseController).GetMethod("SetLicenseInfo", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new LicenseController(), new object[] { expired });

        var program = new RunningProgram();
        try
        {
            WaitFor(() => program.Labels("Status").Contains("Backup is not performed."), "the expiry message");
            Assert.Contains(program.Labels("Help"), l => l.StartsWith("Trial license expired on"));
            // Gives the loop a moment in which a backup could start. None may start.
            Thread.Sleep(1500);
            Assert.Equal(0, program.Controller.Backups);
        }
        finally
        {
            program.Exit();
        }
    }

    class KeyView : Container.HelpControl.InputLicense.IInputLicenseView
    {
        public event Action KeyInserted;
        public string Key { get; set; }
        public string Error;
        public bool Closed;
        /// <summary>
        /// Raises KeyInserted directly, so a presenter must already be subscribed, otherwise the
        /// call throws.
        /// </summary>
        public void Insert(string key) { Key = key; KeyInserted(); }
        public void ShowView() { }
        public void CloseView() => Closed = true;
        public void ShowError(string message) => Error = message;
        public void Dispose() { }
    }

    [Fact]
    public void WrongLicenceKey_IsRefused_AndTheStoredLicenceStays()
    {
        var controller = new LicenseController();
        // Reads the stored licence only if one is set and gives null otherwise, so before and
        // after compare even when no licence was ever stored.
        Func<string> stored = () => ConfigProvider.Instance.SystemProp_IsSet() ? ConfigProvider.Instance.SystemProp : null;
        string before = stored();
        var view = new KeyView();
        // The presenter is not kept in a variable. It stays reachable through its subscription to
        // the view's event.
        new Container.HelpControl.InputLicense.InputLicensePresenter(
            new Container.HelpControl.InputLicense.InputLicenseModel(controller), view);

        // A key that the controller is expected to refuse.
        view.Insert("AAAA-BBBB-CCCC-DDDD");

        Assert.Equal("You have entered an invalid license key.", view.Error);
        Assert.False(view.Closed);
        Assert.Equal(before, stored());
    }

    [Fact]
    public void FirstStart_MigratesTheNewest21UserConfig_AndSettingsAreKeptInTheProgramsOwnFile()
    {
        // Here LocalApplicationData resolves under the test's data folder.
        string dataHome = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string oldConfig = Path.Combine(dataHome, "App.exe_Url_x", "2.1.0.0", "user.config");
        string newestConfig = Path.Combine(dataHome, "App.exe_Url_x", "2.1.1.0", "user.config");
        foreach (var (config, period) in new[] { (oldConfig, "1.00:00:00"), (newestConfig, "7.00:00:00") })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(config));
            File.WriteAllText(config, "<configuration><userSettings><Container.Properties.Settings>"
                + $"<setting name=\"BackupDestination\"><value>{destination}</value></setting>"
                + $"<setting name=\"BackupPeriod\"><value>{period}</value></setting>"
                + "<setting name=\"LastBackupAt\"><value>11/30/2026 10:00:00</value></setting>"
                + "</Container.Properties.Settings></userSettings></configuration>");
        }
        // The older version's file is also a day older, so the expected file is the newest by
        // version and by write time alike.
        File.SetLastWriteTime(oldConfig, DateTime.Now - TimeSpan.FromDays(1));
        // Under Mono the search starts at ~/.local/share, where other programs keep newer files.
        string otherFile = Path.Combine(dataHome, "Evernote", "Databases", "alice.exb");
        Directory.CreateDirectory(Path.GetDirectoryName(otherFile));
        File.WriteAllText(otherFile, "SQLite format 3");
        // Dated a day ahead, so this is the newest file anywhere under the data folder. The
        // migration must still pick the user.config.
        File.SetLastWriteTime(otherFile, DateTime.Now + TimeSpan.FromDays(1));

        // This first start is where the migration runs.
        ConfigProvider.Instance.Initialize();

        var settings = new SettingsModel(new SystemInfo());
        Assert.Equal(TimeSpan.FromDays(7), settings.BackupPeriod);
        Assert.Equal(destination, settings.BackupDestination);
        Assert.Equal(new DateTime(2026, 11, 30, 10, 0, 0), new StatusModel(new TestController()).LastBackupAt);

        // A later change is written to the file at once; the next start reads it back.
        settings.BackupPeriod = TimeSpan.FromDays(30);
        // Single asserts that exactly one XML settings file exists under the application-data
        // folder.
        string file = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "*.xml", SearchOption.AllDirectories).Single();
        // TimeSpan's default text for 30 days is "30.00:00:00", in the form
        // days.hours:minutes:seconds.
        Assert.Equal("30.00:00:00", XDocument.Load(file).Root.Element("BackupPeriod").Value);
        // A second Initialize stands for the next start and must read the 30 days back from the
        // file.
        ConfigProvider.Instance.Initialize();
        Assert.Equal(TimeSpan.FromDays(30), new SettingsModel(new SystemInfo()).BackupPeriod);
    }

    [Fact]
    public async Task Status_RunNowBacksUpWhileAllowed_ReportsSizesAndTimes_AndNotAfterExpiry()
    {
        var (controller, status, settings) = Join();
        int completed = 0, disallowed = 0;
        status.BackupCompletedSuccessfully += () => completed++;
        status.BackupOperationsDisallowed += () => disallowed++;
        // DefaultDateTime.Value marks that no backup has happened yet.
        Assert.Equal(DefaultDateTime.Value, status.LastBackupAt);

        // Run now before StartBackupOperations is expected to do nothing.
        await status.RunNowAsync();
        Assert.Equal(0, controller.Backups);

        // With the next scheduled backup a day away, only the RunNowAsync call can trigger a
        // backup during this test.
        status.NextBackupAt = DateTime.Now + TimeSpan.FromDays(1);
        controller.StartBackupOperations();
        DateTime started = DateTime.Now;
        await status.RunNowAsync();

        Assert.Equal(1, controller.Backups);
        Assert.Equal(1, completed);
        // 1000 bytes is exactly the one file that TestController writes, and the folder holds
        // nothing else, so the total is 1000 too.
        Assert.Equal(1000, status.BackedBytesOnTheLastRun);
        Assert.Equal(1000, await status.GetTotalBytesCompletedAsync());
        Assert.True(status.BytesFreeOnDisk > 0);
        AssertNear(started, status.LastBackupAt);
        // After a run, the next backup is set one period after the run's start.
        AssertNear(started + settings.BackupPeriod, status.NextBackupAt);

        // A licence stop is expected to show its message as the last error and to raise
        // BackupOperationsDisallowed once.
        controller.StopBackupOperationsDueInvalidLicense("Backup is not performed");
        Assert.Equal("Backup is not performed", status.LastErrorText);
        Assert.Equal(1, disallowed);
        // Once stopped, run now must not back up, so the count stays at 1.
        await status.RunNowAsync();
        Assert.Equal(1, controller.Backups);
    }

    [Fact]
    public void Loop_StartedAgainAfterAStop_RunsTheBackupWhenItFallsDue()
    {
        var (controller, status, settings) = Join();
        // The first start has its backup a day away and is stopped at once, so only the second
        // start can produce a backup.
        status.NextBackupAt = DateTime.Now + TimeSpan.FromDays(1);
        controller.StartBackupOperations();
        controller.StopBackupOperationsDueInvalidLicense("Backup is not performed");

        status.NextBackupAt = DateTime.Now + TimeSpan.FromSeconds(2);
        controller.StartBackupOperations();
        try
        {
            // Expects exactly one backup, from the schedule set two seconds ahead after the
            // restart.
            WaitFor(() => controller.Backups == 1, "the backup after the new start");
        }
        finally
        {
            // Stopped in finally so the loop does not keep running into later tests.
            controller.StopBackupOperationsDueInvalidLicense("test over");
        }
    }

    [Theory]
    [InlineData("custom", "Please start the source application")]
    [InlineData("access", "Access denied. Please check that the backup destination folder can be written to.")]
    [InlineData("wrapped", "Please start the source application")]
    [InlineData("framework", "Your backup error")]
    [InlineData("unknown", "something broke")]
    public async Task FailedBackup_ShowsTheFriendlyMessage_AndRetriesAMinuteLater(string kind, string expected)
    {
        var (controller, status, settings) = Join();
        // The five cases cover a TimeoutException, which TestDetector translates, and an
        // UnauthorizedAccessException, which gets the access text that TestDetector does not give.
        // They also cover a TimeoutException wrapped as the inner exception, which must still be
        // found, a BackupErrorException, whose message is shown as it is, and any other exception,
        // which shows its raw message.
        controller.Failure =
            kind == "custom" ? new TimeoutException("raw") :
            kind == "access" ? new UnauthorizedAccessException("raw") :
            kind == "wrapped" ? new InvalidOperationException("raw", new TimeoutException("raw")) :
            kind == "framework" ? new BackupErrorException("Your backup error") :
            (Exception)new InvalidOperationException("something broke");

        // Calls the backup directly, without starting the loop.
        await controller.RunBackupAsync();

        Assert.Equal(expected, status.LastErrorText);
        // A failed run schedules a retry about one minute later and leaves LastBackupAt at its
        // default.
        AssertNear(DateTime.Now + TimeSpan.FromMinutes(1), status.NextBackupAt);
        Assert.Equal(DefaultDateTime.Value, status.LastBackupAt);
    }

    [Fact]
    public async Task Backup_TrimsTheOldestBackupsWhileTheFolderTakesMoreThanAThirdOfTheDisk()
    {
        var (controller, status, settings) = Join();
        Directory.CreateDirectory(destination);
        string oldest = Path.Combine(destination, "oldest.bak"), recent = Path.Combine(destination, "recent.bak");
        using (FileStream sparse = File.Create(oldest))
        {
            // Setting the length without writing data makes a sparse file on file systems that
            // support them. The folder then reports half the disk's size while using little space.
            sparse.SetLength(new DriveInfo(Path.GetPathRoot(destination)).TotalSize / 2);
        }
        // Dated ten days back, so it is the oldest backup file.
        File.SetLastWriteTime(oldest, DateTime.Now - TimeSpan.FromDays(10));
        File.WriteAllText(recent, "kept");

        await controller.RunBackupAsync();

        // Half the disk is more than a third. For a 90 GB disk, 45 GB is above 30 GB, so
        // oldest.bak goes. What remains is a few bytes, so recent.bak stays, and the backup itself
        // still runs once.
        Assert.False(File.Exists(oldest));
        Assert.True(File.Exists(recent));
        Assert.Equal(1, controller.Backups);
    }
}
