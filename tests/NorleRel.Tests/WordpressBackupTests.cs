// NorleRel's WordPress jobs against the servers of stubs/wordpress-host/setup.sh (run it first, as
// .ci/run does): settings go in through the configurator dialog and its presenter, and backups run
// through BackupController joined to the container's models as Program.cs and MainForm join them.
// Needs a display (xvfb-run).
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Container;
using Container.SettingsControl;
using Container.StatusControl;
using NorleRel;
using NorleRel.WordpressBackupSettings;
using WinSCP;
using Xunit;

/// <summary>
/// xUnit makes a new instance for every test, so each test has its own destination folder,
/// controller and status model, and Dispose removes that folder.
/// </summary>
public class WordpressBackupTests : IDisposable
{
    /// <summary>
    /// AssertSiteCopied also reads this path from the local disk, which works because Configure
    /// points every connection at localhost.
    /// </summary>
    const string Site = "/home/wpuser/site";

    /// <summary>
    /// The GUID keeps each test's backup folder apart from every other run's.
    /// </summary>
    readonly string destination = Path.Combine(Path.GetTempPath(), "norlerel-tests-" + Guid.NewGuid().ToString("N"));
    readonly BackupController controller;
    readonly StatusModel status;
    /// <summary>
    /// Set only by the BackupCompletedSuccessfully handler, so it stays false after any run that
    /// ends in an error.
    /// </summary>
    bool completed;

    public WordpressBackupTests()
    {
        // mysqlagent.exe is found on PATH, as when the program is started from the README.
        string repo = Path.GetDirectoryName(new Uri(typeof(WordpressBackupTests).Assembly.CodeBase).LocalPath);
        // Climbs from the test assembly's folder until one holds stubs/mysqlagent, so the tests
        // must run from a build output beneath the repository.
        while (!Directory.Exists(Path.Combine(repo, "stubs", "mysqlagent")))
        {
            repo = Path.GetDirectoryName(repo);
        }

        // ':' is the Unix PATH separator; prepending makes this folder searched first, and since
        // PATH is process-wide each test's constructor adds it again.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "mysqlagent") + ":" + Environment.GetEnvironmentVariable("PATH"));

        // The dialogs run without a message loop here, so awaits must not wait for one.
        WindowsFormsSynchronizationContext.AutoInstall = false;

        // Program.cs makes the program's config provider first.
        var config = NorleRelConfigProvider.Instance;

        // The status model is built from the controller and then handed back to it; the success
        // handler is attached before any backup can run.
        controller = new BackupController(new CustomBackupExceptionDetector());
        status = new StatusModel(controller);
        status.BackupCompletedSuccessfully += () => completed = true;
        controller.SetStatusModel(status);
        var settings = new SettingsModel(new SystemInfo());
        settings.BackupDestination = destination;
        controller.SetSettingsModel(settings);
    }

    public void Dispose()
    {
        // Directory.Delete throws on a missing folder, and the constructor never creates it.
        if (Directory.Exists(destination))
        {
            Directory.Delete(destination, true);
        }
    }

    /// <summary>Opens the configurator as the display panel's button does, lets edit change it, and presses a button.</summary>
    static void InDialog(Action<WPSettingsConfiguratorView> edit, string button = "Save")
    {
        var view = new WPSettingsConfiguratorView();
        new WPSettingsPresenter(new WPSettingsModel(), view);
        view.Show();
        edit(view);
        // The button is matched by exact text; if none has it, Find returns null and the click
        // throws, failing the test.
        Find<Button>(view, button).PerformClick();
        // With no message loop running, DoEvents handles what the click queued; the assertion then
        // checks that the button closed the dialog.
        Application.DoEvents();
        Assert.False(view.Visible);
    }

    /// <summary>
    /// Depth-first in Controls order: returns the first nested control that is a T with exactly
    /// this text, or null when none is.
    /// </summary>
    static T Find<T>(Control parent, string text) where T : Control
    {
        foreach (Control child in parent.Controls)
        {
            if (child is T && child.Text == text)
            {
                return (T)child;
            }

            T found = Find<T>(child, text);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    /// <summary>Enters the test host in every field and saves.</summary>
    static void Configure(Protocol protocol, string sshPassword = "wppass")
    {
        // FTP and SSH use the same account; SFTP runs on 2222, the SSH port, and plain FTP on
        // 2121.
        InDialog(v =>
        {
            v.SetFTPProtocol(protocol);
            v.SetFTPHostName("localhost", false);
            v.SetFTPPort(protocol == Protocol.Sftp ? 2222u : 2121u);
            v.SetFTPWPDirectory(Site, false);
            v.SetFTPUserName("wpuser", false);
            v.SetFTPPassword("wppass", false);
            v.SetSSHHostName("localhost", false);
            v.SetSSHPort(2222);
            v.SetSSHUserName("wpuser", false);
            // The only value a caller may change, so a test can break the SSH login while the
            // transfer settings stay right.
            v.SetSSHPassword(sshPassword, false);
            v.SetMySQLHostName("127.0.0.1", false);
            v.SetMySQLPort(3307);
            v.SetMySQLDatabaseName("wordpress", false);
            v.SetMySQLUserName("wpdbuser", false);
            v.SetMySQLPassword("wpdbpass", false);
        });
    }

    async Task<string> BackupAsync()
    {
        await controller.RunBackupAsync();
        Assert.Null(status.LastErrorText);
        Assert.True(completed);
        // Single throws unless the destination holds exactly one folder, so any older backup
        // folder must be gone after the run.
        return Directory.GetDirectories(destination).Single();
    }

    static void AssertSiteCopied(string backup)
    {
        // Pattern yyyy_MMMM_dd-HH_mm_ss: four-digit year, month name in letters, then two-digit
        // day, hour, minute and second.
        Assert.Matches(@"^\d{4}_[A-Za-z]+_\d\d-\d\d_\d\d_\d\d$", Path.GetFileName(backup));
        string sql = File.ReadAllText(Path.Combine(backup, "backup.sql"));
        Assert.Contains("CREATE TABLE `wp_posts`", sql);
        Assert.Contains("'Hello world!'", sql);
        Assert.Contains("'admin@blog.example'", sql);

        // Length + 1 also strips the separator after Site, leaving relative paths; both lists are
        // sorted so they compare item by item.
        var remote = Directory.GetFiles(Site, "*", SearchOption.AllDirectories).Select(f => f.Substring(Site.Length + 1)).OrderBy(f => f).ToList();
        string data = Path.Combine(backup, "data");
        var local = Directory.GetFiles(data, "*", SearchOption.AllDirectories).Select(f => f.Substring(data.Length + 1)).OrderBy(f => f).ToList();
        // Keeps two empty lists from passing as equal and shows nested upload folders were copied.
        Assert.Contains("wp-content/uploads/2024/05/photo.txt", local);
        Assert.Equal(remote, local);
        foreach (string file in remote)
        {
            Assert.Equal(File.ReadAllBytes(Path.Combine(Site, file)), File.ReadAllBytes(Path.Combine(data, file)));
        }
    }

    [Fact]
    public void SaveStoresEveryFieldAndCancelKeepsThem()
    {
        Configure(Protocol.Ftp);
        var config = NorleRelConfigProvider.Instance;
        Assert.Equal(Protocol.Ftp, config.FTPProtocol);
        Assert.Equal(2121, config.FTPPort);
        Assert.Equal(Site, config.FTPWPDirectory);
        Assert.Equal("wpdbuser", config.MySQLUserName);
        Assert.Equal(3307, config.MySQLPort);

        // Saving the dialog again untouched keeps the stored passwords.
        InDialog(v => { });
        Assert.Equal("wppass", config.SSHPassword);
        Assert.Equal("wppass", config.FTPPassword);
        Assert.Equal("wpdbpass", config.MySQLPassword);

        // Copy from SFTP (FTP) fills the SSH fields; Cancel stores none of the edits.
        InDialog(v => { v.SetFTPHostName("ftp.elsewhere.example", false); Find<Button>(v, "Copy from SFTP (FTP)").PerformClick(); }, "Cancel");
        Assert.Equal("localhost", config.FTPHostName);
        Assert.Equal("localhost", config.SSHHostName);
        Assert.Equal(2222, config.SSHPort);
    }

    [Fact]
    public async Task BackupOverSftp()
    {
        Configure(Protocol.Sftp);
        AssertSiteCopied(await BackupAsync());
    }

    [Fact]
    public async Task BackupOverFtpOnTheStoredPort()
    {
        // 2121 is not FTP's usual port 21, so a successful backup shows the stored port was used.
        Configure(Protocol.Ftp);
        AssertSiteCopied(await BackupAsync());
    }

    [Fact]
    public async Task TheOldestBackupIsTrimmedWhenTheFolderTakesMoreThanAThirdOfTheDisk()
    {
        string oldest = Path.Combine(destination, new DateTime(2020, 1, 1).ToString("yyyy_MMMM_dd-HH_mm_ss"));
        Directory.CreateDirectory(Path.Combine(oldest, "data"));
        using (FileStream sparse = File.Create(Path.Combine(oldest, "backup.sql")))
        {
            // Half the disk's total size is over the third in the test's name, so the folder
            // exceeds the limit before the new backup starts.
            sparse.SetLength(new DriveInfo(Path.GetPathRoot(destination)).TotalSize / 2);
        }

        Configure(Protocol.Sftp);
        string backup = await BackupAsync();

        Assert.NotEqual(oldest, backup);
        AssertSiteCopied(backup);
    }

    [Fact]
    public async Task AnEmptySettingIsNamed()
    {
        Configure(Protocol.Sftp);
        // Empties one field of an otherwise full configuration, so the message can name only that
        // setting.
        InDialog(v => v.SetMySQLDatabaseName(string.Empty, false));
        // Called directly, since BackupAsync asserts success.
        await controller.RunBackupAsync();
        Assert.Equal("Please fill all settings on 'Settings' tab (MySQLDatabaseName is not set).", status.LastErrorText);
    }

    [Fact]
    public async Task AWrongSshPasswordIsAccessDenied()
    {
        Configure(Protocol.Sftp, "not-the-password");
        await controller.RunBackupAsync();
        Assert.Equal("Access denied. Please check your SSH credentials.", status.LastErrorText);
        Assert.False(completed);
    }
}
