/*
 * Unit tests for the Utils library, each calling one helper and checking its result: size
 * formatting and folder sizes, the string cipher, file-name and text helpers, the launcher config
 * file, zip and XML helpers, processor-time measurement, mail, opening links and the logger. Every
 * test gets a fresh temporary folder, created in the constructor and deleted recursively in
 * Dispose. Several tests read or write files outside that folder, such as the launcher config, the
 * log folder, a mail directory and opened.log, so they depend on the machine they run on.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Utils;
using Utils.ExecutionTimeMeasurers;
using Utils.Launcher;
using Xunit;

public class UtilsTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "UtilsTests_" + Guid.NewGuid().ToString("N"));

    public UtilsTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SizeSuffixGivesOneDecimalAndTheRightUnit()
    {
        Assert.Equal("0.0 bytes", SizeUtils.SizeSuffix(0));
        Assert.Equal("1023.0 bytes", SizeUtils.SizeSuffix(1023));
        // 1536 / 1024 = 1.5, so the value moves up one unit once it reaches 1024; 1023 stays in
        // bytes.
        Assert.Equal("1.5 KB", 1536L.SizeSuffix());
        // 2L << 30 is 2 × 2^30 bytes, shown as 2.0 GB.
        Assert.Equal("2.0 GB", (2L << 30).SizeSuffix());
    }

    [Fact]
    public void DirectorySizeCountsSubfoldersAndMissingFolderIsEmpty()
    {
        Directory.CreateDirectory(Path.Combine(folder, "a", "b"));
        File.WriteAllBytes(Path.Combine(folder, "x.bin"), new byte[100]);
        File.WriteAllBytes(Path.Combine(folder, "a", "b", "y.bin"), new byte[23]);

        // 100 + 23 bytes: the nested file is counted. A missing folder gives 0, not an exception.
        Assert.Equal(123, SizeUtils.GetDirectorySizeAsync(folder).Result);
        Assert.Equal(0, SizeUtils.GetDirectorySizeAsync(Path.Combine(folder, "none")).Result);
        Assert.True(SizeUtils.GetTotalDiskSize(Path.GetPathRoot(folder)) > 0);
        // An unknown drive name returns a negative size instead of throwing.
        Assert.True(SizeUtils.GetTotalDiskSize("no such drive") < 0);
    }

    [Fact]
    public void CipherRoundTripsAndRefusesAnotherPassPhrase()
    {
        string encrypted = StringCipher.Encrypt("Trial|2026-12-13", "phrase one");

        // Two encryptions of the same text differ, so the output varies from call to call.
        Assert.NotEqual(encrypted, StringCipher.Encrypt("Trial|2026-12-13", "phrase one"));
        Assert.Equal("Trial|2026-12-13", StringCipher.Decrypt(encrypted, "phrase one"));
        Assert.ThrowsAny<CryptographicException>(() => StringCipher.Decrypt(encrypted, "phrase two"));
    }

    [Fact]
    public void SpecialCharactersOfFileNamesAreReplaced()
    {
        // Each of the nine characters < > : " / \ | ? * becomes an underscore.
        Assert.Equal("a_b_c_d_e_f_g_h_i_j", InvalidCharactersHelper.ReplaceSpecialCharacters2("a<b>c:d\"e/f\\g|h?i*j"));
        // A tab is replaced too, while the space is kept.
        Assert.Equal("Stack_ Notes", InvalidCharactersHelper.ReplaceSpecialCharacters2("Stack\t Notes"));
    }

    [Fact]
    public void TruncateCutsOnlyLongText()
    {
        Assert.Equal("localhost", StringTrunkator.Truncate("localhost", 13));
        // 21 characters against a limit of 13: the first 13 are kept and "..." added.
        Assert.Equal("wordpress.exa...", StringTrunkator.Truncate("wordpress.example.org", 13));
        Assert.Equal("*******", StringTrunkator.Truncate("*******"));
    }

    [Fact]
    public void LauncherConfigIsLoadedAndSavedBesideTheVersionFolder()
    {
        string fileName = LauncherConfigLoader.GetConfigFileName();
        File.Delete(fileName);
        // With the file deleted, loading fails with the launcher's own exception type.
        Assert.Throws<Launcher.ConfigFileMissingException>(() => LauncherConfigLoader.LoadConfig());

        // The finally deletes the file even if an assertion fails, so no config is left behind.
        try
        {
            File.WriteAllText(fileName, "<LauncherConfig><AppFolderName>2.3.0</AppFolderName></LauncherConfig>");
            var config = LauncherConfigLoader.LoadConfig();
            Assert.Equal("2.3.0", config.AppFolderName);

            config.AppFolderName = "2.4.0";
            config.Update();
            Assert.Equal("2.4.0", LauncherConfigLoader.LoadConfig().AppFolderName);
        }
        finally
        {
            File.Delete(fileName);
        }
    }

    [Fact]
    public void PublicHelpersWork()
    {
        // Whitespace, including a tab, separates words; an http(s) link and a www-prefixed one are
        // found, the ftp one is not.
        Assert.Equal(new[] { "https://a.example/x", "www.b.example" },
            Utils.Utils.GetUrls("see https://a.example/x and\twww.b.example or ftp://c"));
        // Every link is wrapped, its text encoded.
        Assert.Equal("see <a href=\"http://a.example/?q=1&amp;r=2\">http://a.example/?q=1&amp;r=2</a> and <a href=\"https://b.example/x\">https://b.example/x</a>",
            new Utils.Utils().WrapHtml("see http://a.example/?q=1&r=2 and https://b.example/x"));

        // Only file names count, not the folder's: "notes" names the folder too.
        string notes = Path.Combine(folder, "notes");
        Directory.CreateDirectory(notes);
        foreach (string name in new[] { "notes.txt", "old notes.txt", "todo.txt" })
        {
            File.WriteAllText(Path.Combine(notes, name), name);
        }
        // The extension of the given name is ignored and only an exact name matches, so only
        // notes.txt goes.
        Utils.Utils.DeleteFilesByNameWithoutExtension2(notes, "notes.dat");
        Assert.Equal(new[] { "old notes.txt", "todo.txt" }, Directory.GetFiles(notes).Select(Path.GetFileName).OrderBy(n => n));
        // This variant also removes "old notes.txt", matching names that contain the text.
        Utils.Utils.DeleteFilesByNameWithoutExtension(notes, "notes");
        Assert.Equal(new[] { "todo.txt" }, Directory.GetFiles(notes).Select(Path.GetFileName));

        string source = Path.Combine(folder, "docs");
        Directory.CreateDirectory(Path.Combine(source, "sub"));
        File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "text");
        string zip = Path.Combine(folder, "docs.zip");
        Archiver.CreateZipFromDirectory(source, zip);
        using (var archive = ZipFile.OpenRead(zip))
        {
            // Entries are rooted at the source folder's name; the Length > 0 filter skips
            // directory entries.
            Assert.Equal("docs/sub/a.txt", archive.Entries.Single(e => e.Length > 0).FullName);
        }

        string xml = Path.Combine(folder, "page.xml");
        File.WriteAllText(xml, "<page><meta><title>old</title></meta></page>");
        XmlUtils.SetNodeText(xml, "title", "new");
        XmlUtils.SetNodeText(xml, "author", "me");
        Assert.Equal("new", XmlUtils.GetNodeText(xml, "title"));
        Assert.Equal("me", XmlUtils.GetNodeText(xml, "author"));

        var comparer = new CaseInsensitiveRootWordEqualityComparer();
        Assert.True(comparer.Equals("Backup", "bACKUP"));
        // Equal strings must hash equally for the comparer to work in dictionaries and sets.
        Assert.Equal(comparer.GetHashCode("Backup"), comparer.GetHashCode("BACKUP"));

        Assert.False(string.IsNullOrEmpty(DirectoryUtils.GetFirstFixedDiskDriveName()));
    }

    [Fact]
    public void ExecutionTimeMeasurerCountsThreadProcessorTime()
    {
        var measurer = new ExecutionTimeMeasurer();
        measurer.Start();
        // The sleep adds wall time but almost no processor time; the loop below keeps the thread
        // busy for 300 ms.
        Thread.Sleep(200);
        var stopAt = DateTime.Now.AddMilliseconds(300);
        double x = 0;
        while (DateTime.Now < stopAt) { x += Math.Sqrt(x + 1); }
        measurer.Stop();

        var result = measurer.GetResult();
        Assert.True(result.TotalThreadTime > TimeSpan.FromMilliseconds(100), result.GetPrintString());
        // About 500 ms pass in total and about 300 ms on the thread, so thread time should stay
        // under total minus 100 ms.
        Assert.True(result.TotalThreadTime < result.TotalTime - TimeSpan.FromMilliseconds(100), result.GetPrintString());
    }

    [Fact]
    public void EmailIsSentToTheMailServer()
    {
        string subject = "Test mail " + Guid.NewGuid().ToString("N");
        EmailSender.SendEmail("app@tornevex.example", "secret", "App", "user@example.org", "User", subject, "Body");

        // MAIL_STATE overrides the folder; maildir/new is where a Maildir store puts unread
        // messages.
        string maildir = Path.Combine(Environment.GetEnvironmentVariable("MAIL_STATE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mail-stand-in"), "maildir", "new");
        Assert.Contains(Directory.GetFiles(maildir), f => File.ReadAllText(f).Contains(subject));
    }

    [Fact]
    public void WebLinkIsHandedToTheBrowser()
    {
        string link = "https://www.vendor.example/" + Guid.NewGuid().ToString("N");
        string opened = Path.Combine(Environment.GetEnvironmentVariable("TMPDIR") ?? "/tmp", "opened.log");
        WebLinksOpener.OpenLink(link);

        // Polls up to 50 times at 100 ms, about five seconds, for the link to appear in the file.
        for (int i = 0; i < 50 && !(File.Exists(opened) && File.ReadAllText(opened).Contains(link)); i++)
        {
            Thread.Sleep(100);
        }

        Assert.Contains(link, File.ReadAllText(opened));
    }

    [Fact]
    public void LoggerWritesToTheProgramsLogFolder()
    {
        Logger.Error("failed {0} of {1}", 1, 2);
        Logger.Trace("braces {0} kept when no arguments");

        // The log file is named by today's date, so a run across midnight would look in the wrong
        // file.
        string log = Path.Combine(Logger.GetFullLogDirectoryName(), string.Format("log_{0:yyyy-MM-dd}.txt", DateTime.Now));
        string text = File.ReadAllText(log);
        Assert.Contains("ERROR: failed 1 of 2", text);
        Assert.Contains("braces {0} kept when no arguments", text);
    }
}
