// Help tab jobs (check for updates, log upload, automatic update, feedback, support ticket)
// against the vendor stand-in, which stubs/VendorServer/setup.sh must have started (stubs/install.sh
// does). The tests publish version folders in its deploy folder and read what it received.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Container;
using Container.HelpControl.Feedback;
using Container.HelpControl.SupportTicket;
using Microsoft.Win32;
using Xunit;

public class HelpTests
{
    const string DeployUrl = "https://www.vendor.example/deploy/app";
    const string AppId = "HelpTestApp";
    /// <summary>
    /// The installer-style uninstall entry under the current user's Uninstall key. The update test
    /// creates it and removes it again.
    /// </summary>
    const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + AppId + "_is1";

    static readonly string State = Environment.GetEnvironmentVariable("VENDOR_STATE")
        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".vendor-stand-in");

    /// <summary>
    /// Each published version is a subfolder of the deploy folder, named by the version text.
    /// </summary>
    static string Served(string version) => Path.Combine(State, "deploy", version);

    // Version checks compare with the entry assembly's version (the runner's under xunit).
    static string NewerVersion()
    {
        Version current = Assembly.GetEntryAssembly().GetName().Version;
        return new Version(current.Major + 1, 0, 0).ToString();
    }

    static void Publish(string version)
    {
        // Three files: one at the top, one in a subfolder and one with a space in its name. Each
        // file's text names the version, so the update test can tell which version each copy came
        // from.
        Directory.CreateDirectory(Path.Combine(Served(version), "lib"));
        File.WriteAllText(Path.Combine(Served(version), "App.exe"), "build " + version);
        File.WriteAllText(Path.Combine(Served(version), "lib", "Utils.dll"), "utils " + version);
        File.WriteAllText(Path.Combine(Served(version), "Read me.txt"), "notes " + version);
    }

    static NewVersionChecker NewChecker()
    {
        // The last check is now, so the checker's own background pass stays idle.
        return new NewVersionChecker(DeployUrl, DateTime.Now, TimeSpan.FromDays(1), 0)
        {
            LicenseRequestor = () => LicenseController.LicenseType.Trial,
            BackupDirectorySizeMbsRequestorAsync = () => Task.FromResult(5)
        };
    }

    static async Task<T> Within<T>(Task<T> task)
    {
        // If the task has not finished within 30 seconds, WhenAny returns the delay and
        // Assert.Same fails. Otherwise the second await gives the result or rethrows the task's
        // failure.
        Assert.Same(task, await Task.WhenAny(task, Task.Delay(30000)));
        return await task;
    }

    static string PostText(int id) => File.ReadAllText(Path.Combine(State, "received", "posts", id + ".json"));

    [Fact]
    public async Task CheckForUpdates_ReportsTheNextServedVersion()
    {
        // Two parts, so that the installed version's text (2.9.3.0 for 3.0) may hold it.
        string newer = new Version(Assembly.GetEntryAssembly().GetName().Version.Major + 1, 0).ToString();
        Publish(newer);
        try
        {
            VersionCheckInfo info = await NewChecker().CheckForNewVersionAsync();

            Assert.True(info.NewVersionAvailable);
            Assert.Equal(newer, info.NewVersionName);
        }
        finally
        {
            // Removed in finally so that other tests do not find a newer version served.
            Directory.Delete(Served(newer), true);
        }
    }

    [Fact]
    public async Task CheckForUpdates_WithoutNewerVersion_SaysNoneAndUploadsZippedLogs()
    {
        // Writes a line so that the log folder holds a current file to upload.
        Utils.Logger.Trace("HelpTests: log line to upload");
        NewVersionChecker checker = NewChecker();
        // Uploads are named <program>_<install id>_<time>.zip; earlier ones of this id are removed.
        Func<string[]> uploads = () => Directory.GetFiles(Path.Combine(State, "received", "uploads"),
            "*_" + ConfigProvider.Instance.InstallId + "_*.zip");
        // Removes earlier uploads for this install id, so Assert.Single sees only the one from
        // this check.
        Array.ForEach(uploads(), File.Delete);

        VersionCheckInfo info = await checker.CheckForNewVersionAsync();

        // Nothing newer is published here, because the other tests remove their version folders
        // when they end.
        Assert.False(info.NewVersionAvailable);
        string upload = Assert.Single(uploads());
        // A zip ("PK" header) whose directory names the log file written above.
        string zip = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(upload));
        // The newest log file by write time is the one that was written to above.
        string logFile = new DirectoryInfo(Utils.Logger.GetFullLogDirectoryName()).GetFiles()
            .OrderBy(f => f.LastWriteTime).Last().Name;
        Assert.StartsWith("PK", zip);
        Assert.Contains(logFile, zip);
    }

    [Fact]
    public void AutomaticUpdate_DownloadsBesideRunningVersionAndRecordsIt()
    {
        // The installed program: this test's bin folder is the running version's folder, with the
        // launcher config above it and the installer's uninstall entry.
        string versionFolder = Path.GetDirectoryName(typeof(HelpTests).Assembly.Location);
        // The folder that holds the version folders and launcher.config. The new version is
        // expected to land here, beside the running one.
        string root = Path.GetDirectoryName(versionFolder);
        string config = Path.Combine(root, "launcher.config");
        string newer = NewerVersion();
        // Names the running version's folder. After the update, it must name the new version
        // instead.
        File.WriteAllText(config, "<LauncherConfig><AppFolderName>" + Path.GetFileName(versionFolder) + "</AppFolderName></LauncherConfig>");
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(UninstallKey))
        {
            key.SetValue("DisplayName", AppId + " version 2.3.0");
            // Seeded with 2.3.0, so the test can see both registry values being rewritten to the
            // new version.
            key.SetValue("DisplayVersion", "2.3.0");
        }
        Publish(newer);
        // A separate AppDomain whose base is the bin folder. The version travels through SetData
        // because DoCallBack only runs a static method without arguments.
        AppDomain installed = AppDomain.CreateDomain("installed", null, new AppDomainSetup { ApplicationBase = versionFolder });
        try
        {
            installed.SetData("version", newer);
            installed.DoCallBack(RunUpdate);

            Assert.Equal("build " + newer, File.ReadAllText(Path.Combine(root, newer, "App.exe")));
            Assert.Equal("utils " + newer, File.ReadAllText(Path.Combine(root, newer, "lib", "Utils.dll")));
            Assert.Equal("notes " + newer, File.ReadAllText(Path.Combine(root, newer, "Read me.txt")));
            Assert.Contains("<AppFolderName>" + newer + "</AppFolderName>", File.ReadAllText(config));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UninstallKey))
            {
                Assert.Equal(newer, key.GetValue("DisplayVersion"));
                Assert.Equal(AppId + " version " + newer, key.GetValue("DisplayName"));
            }
        }
        finally
        {
            AppDomain.Unload(installed);
            Directory.Delete(Served(newer), true);
            // The new version folder may be missing if the update failed, so the delete is
            // guarded.
            if (Directory.Exists(Path.Combine(root, newer))) Directory.Delete(Path.Combine(root, newer), true);
            File.Delete(config);
            // Passing false means no exception is thrown if the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(UninstallKey, false);
        }
    }

    static void RunUpdate()
    {
        // DoCallBack cannot await, so the call blocks. GetResult rethrows a failure as the
        // original exception rather than an AggregateException.
        Utils.Updater.Updater.Instance
            .Update(AppId, DeployUrl, (string)AppDomain.CurrentDomain.GetData("version"))
            .GetAwaiter().GetResult();
    }

    [Fact]
    public async Task GiveFeedback_RejectsEmptyMessageThenSendsAndThanks()
    {
        var view = new FakeView();
        new SendFeedbackPresenter(
            new SendFeedbackModel("HelpTestApp", null, new SystemInfo { GiveFeedbackLink = "https://www.vendor.example/88e2" }),
            view);

        // The click comes with empty details, so the presenter must refuse it before sending
        // anything.
        view.Click();
        Assert.Equal("Please enter your message.", view.Validation);

        // The GUID makes the text unique, so this run's post can be told apart from every earlier
        // post.
        string text = "feedback " + Guid.NewGuid();
        view.Details = text;
        view.Click();

        Assert.StartsWith("Thank you! We appreciate", await Within(view.Done.Task));
        // Searches all received posts for the one containing this text.
        Assert.Contains(text, Directory.GetFiles(Path.Combine(State, "received", "posts")).Select(File.ReadAllText).Last(p => p.Contains(text)));
    }

    [Fact]
    public async Task GetSupport_ListsEveryInvalidFieldThenCreatesTicketWithServersNumber()
    {
        // The email is invalid from the start, so the first click also reports the address.
        var view = new FakeView { Email = "not an email" };
        new CreateSupportTicketPresenter(
            new CreateSupportTicketModel(null, new SystemInfo { BalloonTitle = "HelpTestApp", ContactSupportLink = "https://www.vendor.example/44ae" }),
            view);

        view.Click();
        // ShowValidationError joins the header and the message, so this is the whole expected
        // text, with every field's error on its own line.
        Assert.Equal(
            "Please correct the following: Subject: This field is required." + Environment.NewLine + "Details: This field is required." + Environment.NewLine +
            "Name: This field is required." + Environment.NewLine + "Invalid email address." + Environment.NewLine,
            view.Validation);

        string subject = "ticket " + Guid.NewGuid();
        view.Subject = subject;
        view.Details = "Backup stops.";
        view.Name = "Ann";
        view.Email = "ann@mail.example";
        view.Click();

        // The ticket number comes from the server's reply and names the file that the post was
        // stored under.
        Match ticket = Regex.Match(await Within(view.Done.Task), @"^Thank you! Ticket #(\d+) has been created\.");
        Assert.True(ticket.Success);
        string post = PostText(int.Parse(ticket.Groups[1].Value));
        Assert.Contains(subject, post);
        Assert.Contains("ann@mail.example", post);
    }

    /// <summary>The feedback and ticket dialogs as the presenters see them.</summary>
    class FakeView : ISendFeedbackView, ICreateSupportTicketView
    {
        public event Action Send;
        public string Subject = "", Details = "", Name = "", Email = "", Validation;
        public readonly TaskCompletionSource<string> Done = new TaskCompletionSource<string>();

        public void Click() => Send();
        public string GetSubject() => Subject;
        public string GetDetails() => Details;
        public string GetName() => Name;
        public string GetEmail() => Email;
        public void ShowValidationError(string header, string message, string caption) => Validation = header + message;
        /// <summary>
        /// TrySetResult keeps only the first outcome. A later success or failure is ignored.
        /// </summary>
        public void SuccessSend(string message) => Done.TrySetResult(message);
        public void ShowFailureSend(string header, string before, string link, string after, string caption) => Done.TrySetResult("failed: " + header + " " + link);
        public void SetFormHeaderText(string text) { }
        public void SetFeedbackLabelText(string text) { }
        public void SetHeaderIcon(Icon icon) { }
        public void ShowView() { }
        public void CloseView() { }
        public void StartSendingState() { }
        public void StopSendingState() { }
        public void Dispose() { }
    }
}
