// TalviNor's Evernote jobs on the Evernote stand-in: each test runs stubs/evernote/setup.sh (fresh
// database, ENScript.exe installed, user logged in in Mono's registry), then drives the product's
// classes joined as Program.cs and the container join them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Container;
using Container.SettingsControl;
using Container.StatusControl;
using Microsoft.Win32;
using TalviNor;
using TalviNor.Conversions;
using TalviNor.EvernoteBackupSettings;
using Xunit;

/// <summary>
/// xUnit makes a new instance per test, so the setup script's install step and the reset of the
/// notebook lists run before each test, and Dispose removes that test's folder.
/// </summary>
public class EvernoteBackupTests : IDisposable
{
    /// <summary>
    /// Current-user registry key from which a test deletes the LastLogin value.
    /// </summary>
    const string EvernoteKey = @"Software\Evernote\Evernote";

    readonly string destination = Path.Combine(Path.GetTempPath(), "talvinor-tests-" + Guid.NewGuid().ToString("N"));
    readonly EvernoteBackupSettingsModel model;
    readonly BackupController controller;
    readonly StatusModel status;

    public EvernoteBackupTests()
    {
        Evernote("install");

        // Program.cs makes the program's config provider first.
        var config = TalviNorConfigProvider.Instance;
        // The config provider is one shared instance, so both lists are emptied to drop selections
        // saved by earlier tests; with nothing saved, every notebook counts as selected.
        config.NotebooksToBackup = new List<long>();
        config.CurrentNotebooks = new List<long>();

        model = new EvernoteBackupSettingsModel();
        // Incremental is set from the start; the first run still yields every note, as there is no
        // earlier export.
        model.SetBackupType(BackupType.Incremental);
        // The settings and status models are attached before any backup runs; the status model is
        // built from the controller it is handed to.
        controller = new BackupController(new CustomBackupExceptionDetector());
        controller.SetEvernoteBackupSettingsModel(model);
        var settings = new SettingsModel(new SystemInfo());
        settings.BackupDestination = destination;
        controller.SetSettingsModel(settings);
        status = new StatusModel(controller);
        controller.SetStatusModel(status);
    }

    public void Dispose()
    {
        if (Directory.Exists(destination))
        {
            Directory.Delete(destination, true);
        }
    }

    [Fact]
    public async Task NotebooksAreListedAndTheSelectionIsKept()
    {
        var notebooks = await NotebookExtractor.GetCurrentNotebooks();
        // Order is as the script created them; only Recipes has a stack name, Home, and only Work
        // Projects is a business notebook.
        Assert.Equal(new[] { "Recipes", "Work Projects", "Travel" }, notebooks.Select(n => n.FriendlyName));
        Assert.Equal(new[] { "Home", "", "" }, notebooks.Select(n => n.FriendlyStackName));
        Assert.Equal(new[] { false, true, false }, notebooks.Select(n => n.IsBusinessNotebook));

        // Nothing saved yet: every notebook is selected.
        Assert.Equal(3, (await model.GetSelectedNotebooks()).Count);

        model.SetSelectedNotebooks(notebooks.Take(1).ToList());
        Assert.Equal(new[] { "Recipes" }, (await model.GetSelectedNotebooks()).Select(n => n.FriendlyName));
        Evernote("add-notebook", "Ideas");

        // A notebook that appears later joins the selection once.
        Assert.Equal(new[] { "Recipes", "Ideas" }, (await model.GetSelectedNotebooks()).Select(n => n.FriendlyName));
        // The second read no longer has Ideas, so the new notebook appears in one result only.
        Assert.Equal(new[] { "Recipes" }, (await model.GetSelectedNotebooks()).Select(n => n.FriendlyName));
    }

    [Fact]
    public async Task ANotebookUncheckedInThePanelIsSaved()
    {
        var view = new EvernoteBackupSettingsView();
        var form = new Form();
        // Hosted in a shown form so the view is created and shown as in the running program.
        form.Controls.Add(view);
        form.Show();
        new EvernoteBackupSettingsPresenter(model, view);
        var list = view.Controls.OfType<CheckedListBox>().Single();
        // The list fills asynchronously, so this polls up to 100 times at 50 ms, about five
        // seconds, until all three notebooks are checked.
        for (int i = 0; i < 100 && list.CheckedItems.Count < 3; i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }

        // The check box of the row that is already selected, as a second click or the space key.
        list.SelectedIndex = 2;
        // Index 2 is Travel, the third notebook in the listed order.
        list.SetItemChecked(2, false);
        Application.DoEvents();
        form.Close();

        // No save step runs before this read, so the uncheck itself must have stored the
        // selection.
        Assert.Equal(new[] { "Recipes", "Work Projects" }, (await model.GetSelectedNotebooks()).Select(n => n.FriendlyName));
    }

    [Fact]
    public async Task FullThenIncrementalThenFullBackup()
    {
        await controller.RunBackupAsync();
        Assert.Null(status.LastErrorText);
        // Latest takes folder names below the destination: a stacked notebook lives under its
        // stack's folder.
        Assert.Equal(new[] { "Pancakes", "Tomato soup" }, Titles(Latest("Home", "Recipes")));
        // The business notebook goes through exp1\ENScript.exe beside TalviNor.exe.
        Assert.Equal(new[] { "Kick-off meeting" }, Titles(Latest("Work Projects")));
        Assert.Equal(new[] { "Packing list" }, Titles(Latest("Travel")));

        var notebooks = await NotebookExtractor.GetCurrentNotebooks();
        model.SetSelectedNotebooks(notebooks.Where(n => n.FriendlyName != "Travel").ToList());

        // Time stamps and file names have a resolution of one second.
        Thread.Sleep(1100);
        Evernote("add-note", "Recipes", "Lemon cake", "Zest of 2 lemons");
        Evernote("edit-note", "Pancakes", "3 eggs");
        await controller.RunBackupAsync();
        Assert.Null(status.LastErrorText);

        // Only the changed and the new note, each once after the merge.
        Assert.Equal(new[] { "Pancakes", "Lemon cake" }, Titles(Latest("Home", "Recipes")));
        // Work Projects had no changes and Travel is deselected, so neither gets a second file.
        Assert.Single(Directory.GetFiles(Path.Combine(destination, "Work Projects")));
        Assert.Single(Directory.GetFiles(Path.Combine(destination, "Travel")));

        Thread.Sleep(1100);
        model.SetBackupType(BackupType.Full);
        await controller.RunBackupAsync();
        // A full run exports all three Recipes notes again, including the one added since.
        Assert.Equal(new[] { "Pancakes", "Tomato soup", "Lemon cake" }, Titles(Latest("Home", "Recipes")));
        // Work Projects now gets a second file from the full run even without changes.
        Assert.Equal(2, Directory.GetFiles(Path.Combine(destination, "Work Projects")).Length);

        // An export cut short cannot be merged: the backup fails rather than lose both exports.
        string full = Latest("Home", "Recipes");
        // Keeps only the first 200 characters, an export whose XML is cut mid-document.
        File.WriteAllText(full + ".upd", File.ReadAllText(full).Substring(0, 200));
        // Called directly so the merge's own failure can be seen: the cut-short input must raise
        // an XmlException.
        Assert.Throws<XmlException>(() => BackupController.MergeTwoEnexes(full, full + ".upd", full + ".merged"));
    }

    [Fact]
    public async Task WithoutEvernoteTheStatusSaysWhy()
    {
        // Uninstalled by another process after a backup that found it.
        await controller.RunBackupAsync();
        Assert.Null(status.LastErrorText);
        Evernote("uninstall");
        try
        {
            await controller.RunBackupAsync();
            Assert.Equal("Evernote application not found. Backup is not performed.", status.LastErrorText);

            using (var key = Registry.CurrentUser.OpenSubKey(EvernoteKey, true))
            {
                // Evernote is still uninstalled here, so getting the login message shows a missing
                // LastLogin value is reported ahead of a missing application.
                key.DeleteValue("LastLogin");
            }

            await controller.RunBackupAsync();
            Assert.Equal("Please login to your Evernote desktop application", status.LastErrorText);
        }
        finally
        {
            Evernote("install");
        }
    }

    [Fact]
    public async Task TheOldestBackupIsTrimmedWhenTheFolderTakesMoreThanAThirdOfTheDisk()
    {
        string recipes = Path.Combine(destination, "Home", "Recipes");
        Directory.CreateDirectory(recipes);
        // Named like a backup file with a date years back, so it is the oldest backup in the
        // notebook folder.
        string oldest = Path.Combine(recipes, new DateTime(2020, 1, 1).ToString("yyyy_MMMM_dd-HH_mm_ss") + ".enex");
        // An .enex file whose name is not in the backup format; the test expects it to survive
        // trimming.
        string other = Path.Combine(recipes, "notes.enex");
        using (FileStream sparse = File.Create(oldest))
        {
            // Half the disk's total size is over a third, so the folder is over the limit before
            // the run.
            sparse.SetLength(new DriveInfo(Path.GetPathRoot(destination)).TotalSize / 2);
        }
        File.WriteAllText(other, "not a backup");
        model.SetBackupType(BackupType.Full);

        await controller.RunBackupAsync();

        Assert.Null(status.LastErrorText);
        Assert.False(File.Exists(oldest));
        Assert.True(File.Exists(other));
        Assert.Equal(new[] { "Pancakes", "Tomato soup" }, Titles(Directory.GetFiles(recipes).Single(f => f != other)));
    }

    [Fact]
    public async Task EnexIsConvertedToHtml()
    {
        await controller.RunBackupAsync();

        var html = File.ReadAllText(ENEXHelper.ConvertWholeENEXtoWholeHTML(Latest("Home", "Recipes")));

        Assert.Contains("<h1>Pancakes</h1>", html);
        Assert.Contains("<h1>Tomato soup</h1>", html);
        // Expected markup includes italic text, bold text inside a line, and bold Created and
        // Updated labels.
        Assert.Contains("<i>breakfast, sweet</i>", html);
        Assert.Contains("<b>Rest</b> 30 minutes.", html);
        Assert.Contains("<b>Created:</b>", html);
        Assert.Contains("<b>Updated:</b>", html);
    }

    string Latest(params string[] folder)
    {
        // Joins destination with the given folder names and returns the .enex file with the latest
        // write time; Last throws if there is none.
        return Directory.GetFiles(Path.Combine(new[] { destination }.Concat(folder).ToArray()), "*.enex")
            .OrderBy(File.GetLastWriteTimeUtc).Last();
    }

    static string[] Titles(string enexFile)
    {
        // Titles of every note element in document order; a note with no title element gives null.
        return XDocument.Load(enexFile).Descendants("note").Select(n => (string)n.Element("title")).ToArray();
    }

    static void Evernote(params string[] args)
    {
        var dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "evernote", "setup.sh")))
        {
            // BaseDirectory ends with '/', and GetDirectoryName of such a path returns the same
            // folder, so the slash is trimmed for the loop to climb.
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }

        var start = new ProcessStartInfo("bash") { UseShellExecute = false, RedirectStandardOutput = true };
        // Each argument is wrapped in double quotes so names with spaces such as "Lemon cake"
        // reach the script as one argument.
        start.Arguments = string.Join(" ", new[] { Path.Combine(dir, "stubs", "evernote", "setup.sh") }.Concat(args).Select(a => "\"" + a + "\""));
        using (var process = Process.Start(start))
        {
            // Reading all output before WaitForExit keeps a full pipe from stalling the script.
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }
}
