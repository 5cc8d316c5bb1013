/*
 * Backs up each selected notebook to a timestamped .enex file by running the ENScript.exe
 * command-line exporter as a hidden child process. RunAsync loads the current notebook list into
 * the settings model and finds the exporter through the registry App Paths key. It then creates a
 * stack\notebook folder under the backup destination for each selected notebook and calls
 * BackupNotebookToEnex. A full backup exports the whole notebook in one run. An incremental one
 * runs two exports, notes created and notes updated since the last backup time, into .new and .upd
 * files and merges them into the final file. SetEvernoteBackupSettingsModel must be called before
 * RunAsync, because the model field starts as null.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Win32;

using Container;
using Utils;
using SQLiteResult = System.Tuple<System.Collections.Generic.List<string>, System.Collections.Generic.List<object[]>>;
using TalviNor.EvernoteBackupSettings;
using System.Xml.Linq;

#endregion

namespace TalviNor
{
    public class BackupController : BackupControllerBase
    {
        #region Fields

        /// <summary>
        /// Used both to name new backup files and, through GetOldestBackupFile, to recognise
        /// existing ones, so both sides depend on this one format; MMMM writes the month as its
        /// name, not its number.
        /// </summary>
        private static string backupFileNameFormat = "yyyy_MMMM_dd-HH_mm_ss.enex";

        /// <summary>
        /// This message will be shown if ENScript.exe application is not found
        /// </summary>
        private static string EvernoteNotFoundMessage = @"Evernote application not found. Backup is not performed.";
        /// <summary>
        /// Plain file name, joined both to the install folder read from the registry and to the
        /// exp1 folder beside this assembly.
        /// </summary>
        private string ENScriptExecutable = "ENScript.exe";

        /// <summary>
        /// Stays null until SetEvernoteBackupSettingsModel is called; RunAsync uses it at its very
        /// first step.
        /// </summary>
        private EvernoteBackupSettingsModel evernoteBackupSettingsModel = null;

        #endregion

        #region Cotr

        public BackupController(BackupExceptionDetector customDetector) : 
            base(customDetector)
        {
        }

        #endregion

        #region Methods

        public void SetEvernoteBackupSettingsModel(EvernoteBackupSettingsModel model)
        {
            this.evernoteBackupSettingsModel = model;
        }

        #region Override

        /// <summary>
        /// Entry point called through the base class; any exception from RunAsync, such as
        /// BackupErrorException when the exporter is missing, passes straight to the caller.
        /// </summary>
        public override async Task MakeBackupAsync()
        {
            Logger.Trace("BackupController.MakeBackup begin");

            await RunAsync();

            Logger.Trace("BackupController.MakeBackup end");
        }

        #endregion

        public async Task RunAsync()
        {
            // Stored in the model first, so the model holds the current notebooks before the
            // selected ones are requested from it.
            var allNotebooks = await NotebookExtractor.GetCurrentNotebooks();
            this.evernoteBackupSettingsModel.SetAllNotebooks(allNotebooks);

            var formats = this.evernoteBackupSettingsModel.GetBackupFormats();

            var pathToEnscript = this.GetPathToENScript(this.ENScriptExecutable);
            // Same as pathToEnscript unless the installed exporter is newer than a fixed version;
            // only business notebooks use this path.
            var pathToEmbeddedEnscript = this.GetPathToEmbeddedENScript(pathToEnscript);

            // Database file of the account last logged in; every export receives it through the /d
            // argument.
            var databasesFileName = NotebookExtractor.GetDatabasesFileName(NotebookExtractor.GetLastLoginName());

            //OK
            if (!String.IsNullOrEmpty(pathToEnscript))
            {
                // Reached only when the registry lookup returned a non-empty path; an empty string
                // goes to the else branch, which throws BackupErrorException.
                this.OutputENScriptVersion(pathToEnscript);

                var selectedNotebooks = await this.evernoteBackupSettingsModel.GetSelectedNotebooks();
                foreach (var notebookToBackup in selectedNotebooks)
                {
                    Logger.Trace(
                        "BackupController.RunAsync: making backup for notebook: {0} id: {1} stack: {2}",
                        notebookToBackup.FriendlyName,
                        notebookToBackup.ID,
                        notebookToBackup.FriendlyStackName);

                    // Each notebook gets its own folder, and BackupNotebookToEnex later checks
                    // whether that folder is empty to choose between an incremental and a full
                    // export.
                    var notebookBackupDestination = System.IO.Path.Combine(
                        this.settingsModel.BackupDestination,
                        notebookToBackup.FriendlyStackName,
                        notebookToBackup.FriendlyName);
                    if (!Directory.Exists(notebookBackupDestination))
                    {
                        Directory.CreateDirectory(notebookBackupDestination);
                    }

                    // Notebooks are backed up one after another, and an exception for one notebook
                    // ends the loop for all the notebooks after it.
                    await this.BackupNotebookToEnex(
                        notebookBackupDestination,
                        pathToEnscript,
                        pathToEmbeddedEnscript,
                        notebookToBackup,
                        this.evernoteBackupSettingsModel.GetBackupType(),
                        databasesFileName);
                }
            }
            else //Application not found
            {
                Logger.Trace("BackupController.RunAsync Evernote not found");
                // GetPathToENScript returns an empty string when neither registry key exists,
                // which lands here.
                throw new BackupErrorException(EvernoteNotFoundMessage);
            }
        }

        /// <summary>
        /// Returns the target .enex path, built from the time the export starts; the file can still
        /// be missing if the exporter wrote nothing, and that case is only logged.
        /// </summary>
        private async Task<string> BackupNotebookToEnex(
            string notebookBackupDestination, 
            string pathToENscript, 
            string pathToEmbeddedENscript,
            Notebook notebookToBackup,
            BackupType backupType,
            string databaseName)
        {
            var startTime = DateTime.Now;

            var pathToExporter = pathToENscript;
            Logger.Trace("BackupController.BackupNotebookToEnex begin");

            Logger.Trace("BackupController.BackupNotebookToEnex backup type: {0}", backupType);

            //File name
            var enexFileName = Path.Combine(notebookBackupDestination, DateTime.Now.ToString(BackupController.backupFileNameFormat));
            Logger.Trace("BackupController.BackupNotebookToEnex backup file: {0}", enexFileName);

            // For business notebooks the exporter under exp1 is used, which differs from the
            // installed one only when the installed version is newer than the fixed version.
            if (notebookToBackup.IsBusinessNotebook)
            {
                Logger.Trace("BackupController.BackupNotebookToEnex notebook is business, so use embedded exporter");
                pathToExporter = pathToEmbeddedENscript;
            }

            if (backupType == BackupType.Full)
            {
                await this.MakeFullBackupAsync(pathToExporter, notebookToBackup, enexFileName, databaseName);
            }
            else if (backupType == BackupType.Incremental)
            {
                // Any entry in the folder, not only an .enex file, counts as a previous backup; an
                // empty folder means a first run, so a full export is made instead.
                if (Directory.EnumerateFileSystemEntries(notebookBackupDestination).Any())
                {
                    // Last backup time from the status model, written as a four-digit year, month,
                    // day, a literal T, then hours, minutes and seconds, for the exporter's
                    // created: and updated: query terms.
                    var timestamp = this.statusModel.LastBackupAt.ToString("yyyyMMddTHHmmss");
                    var enexFileNameNew = enexFileName + ".new";
                    var enexFileNameUpd = enexFileName + ".upd";

                    // Inner quotes around the notebook name are backslash-escaped inside the
                    // quoted /q query, so names with spaces stay one term; /f names the output
                    // file.
                    var newNotesArg = String.Format(@"exportNotes /q ""notebook:\""{0}\"" created:{2}"" /f ""{1}""", notebookToBackup.SystemName, enexFileNameNew, timestamp);
                    var updatedNotesArg = String.Format(@"exportNotes /q ""notebook:\""{0}\"" updated:{2}"" /f ""{1}""", notebookToBackup.SystemName, enexFileNameUpd, timestamp);

                    // The two exports run one after the other into separate temporary files; a
                    // note created and later updated since the timestamp can land in both, and
                    // MergeTwoEnexes drops the copy when the texts match.
                    await this.RunBackupAsync(pathToExporter, newNotesArg, enexFileNameNew, databaseName);
                    await this.RunBackupAsync(pathToExporter, updatedNotesArg, enexFileNameUpd, databaseName);

                    await this.MergeEnexesAsync(enexFileNameNew, enexFileNameUpd, enexFileName);
                }
                else
                {
                    Logger.Trace(
                        "BackupController.BackupNotebookToEnex: directory \"{0}\" is empty, so assume full initial backup is needed",
                        notebookBackupDestination);

                    await this.MakeFullBackupAsync(pathToExporter, notebookToBackup, enexFileName, databaseName);
                }
            }
            else
            {
                // Reached only for a BackupType value other than Full or Incremental.
                throw new InvalidOperationException(String.Format("BackupController.BackupNotebookToEnex: unknown backup type: {0}", backupType));
            }

            if (File.Exists(enexFileName))
            {
                var size = SizeUtils.SizeSuffix(new FileInfo(enexFileName).Length);
                Logger.Trace("BackupController.BackupNotebookToEnex: file size is {0}", size);
            }
            else
            {
                Logger.Trace("BackupController.BackupNotebookToEnex: file {0} does not exist", enexFileName);
            }

            Logger.Trace("BackupController.BackupNotebookToEnex end; total execution time: " + (DateTime.Now - startTime).ToString(@"hh\:mm\:ss"));

            return enexFileName;
        }

        /// <summary>
        /// Exports every note of the notebook, with no date filter, straight into enexFileName.
        /// </summary>
        private async Task MakeFullBackupAsync(string pathToEnscript, Notebook notebookToBackup, string enexFileName, string databaseFileName)
        {
            var args = String.Format(@"exportNotes /q ""notebook:\""{0}\"""" /f ""{1}""", notebookToBackup.SystemName, enexFileName);

            await this.RunBackupAsync(pathToEnscript, args, enexFileName, databaseFileName);
        }

        /// <summary>
        /// If neither export produced a file, no output file is written. The temporary files are
        /// removed unless merging them failed; then they stay and the backup fails.
        /// </summary>
        private async Task MergeEnexesAsync(string enexFileNameNew, string enexFileNameUpd, string enexFileName)
        {
            // File checks and copying run on the thread pool; when only one temporary file exists
            // it is copied over the target, and the true flag overwrites any file already at that
            // name.
            await Task.Run(() =>
            {
                if (File.Exists(enexFileNameNew) && File.Exists(enexFileNameUpd))
                {
                    BackupController.MergeTwoEnexes(enexFileNameNew, enexFileNameUpd, enexFileName);
                }
                else if (File.Exists(enexFileNameNew) && !File.Exists(enexFileNameUpd))
                {
                    File.Copy(enexFileNameNew, enexFileName, true);
                }
                else if (!File.Exists(enexFileNameNew) && File.Exists(enexFileNameUpd))
                {
                    File.Copy(enexFileNameUpd, enexFileName, true);
                }

                if (File.Exists(enexFileNameNew))
                {
                    File.Delete(enexFileNameNew);
                }

                if (File.Exists(enexFileNameUpd))
                {
                    File.Delete(enexFileNameUpd);
                }
            });
        }

        /// <summary>
        /// Starts from the updated-notes document and appends new notes whose full XML text is not
        /// already there. Notes are compared text to text, so the cost grows with the product of
        /// the two counts. Any parse or IO error is logged and rethrown, so the backup fails.
        /// </summary>
        public static void MergeTwoEnexes(string enexFileNameNew, string enexFileNameUpd, string enexFileName)
        {
            Logger.Trace("BackupController.MergeTwoEnexes: begin");
            DateTime startTime = DateTime.Now;

            try
            {
                var upd = SafeXmlParser.SafeParse(File.ReadAllText(enexFileNameUpd));
                var notes = SafeXmlParser.SafeParse(File.ReadAllText(enexFileNameNew));

                // New notes are collected first and added only after both scans end, so upd is not
                // changed while its Descendants are being enumerated.
                var newNotes = new List<System.Xml.Linq.XElement>();
                foreach (var note in notes.Descendants("note"))
                {
                    bool exist = false;
                    foreach (var note2 in upd.Descendants("note"))
                    {
                        // Notes are compared by their serialized XML, so a note that differs in
                        // any detail, even a single timestamp, counts as new and both copies are
                        // kept.
                        if (note.ToString() == note2.ToString())
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist)
                    {
                        newNotes.Add(note);
                    }
                }

                foreach (var newNote in newNotes)
                {
                    upd.Add(newNote);
                }

                upd.Save(enexFileName);
            }
            catch (Exception ex)
            {
                Logger.Error("BackupController.MergeTwoEnexes: {0}", ex.ToString());
                throw;
            }

            Logger.Trace("BackupController.MergeTwoEnexes end; total execution time " + (DateTime.Now - startTime).ToString(@"hh\:mm\:ss"));
        }

        /// <summary>
        /// Runs the exporter and blocks a pool thread until it exits; output and error lines go
        /// only to the trace log, and fileName is used only for size logging.
        /// </summary>
        private async Task RunBackupAsync(string pathToEnscript, string enexArgs, string fileName, string databaseName)
        {
            Logger.Trace("BackupController.RunBackupSync begin");
            var startTime = DateTime.Now;
            await Task.Run(() =>
            {
                System.Diagnostics.Process procEnscript = new System.Diagnostics.Process();
                procEnscript.StartInfo.FileName = pathToEnscript;

                // The database argument is appended to every command, so the export arguments end
                // with /d "databaseName".
                procEnscript.StartInfo.Arguments = enexArgs + String.Format(" /d \"{0}\"", databaseName);
                Logger.Trace("BackupController.RunBackupSync arguments: {0}", procEnscript.StartInfo.Arguments);

                procEnscript.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // UseShellExecute must be false for the stream redirection and CreateNoWindow to
                // take effect.
                procEnscript.StartInfo.UseShellExecute = false;
                procEnscript.StartInfo.CreateNoWindow = true;
                procEnscript.StartInfo.RedirectStandardOutput = true;
                procEnscript.StartInfo.RedirectStandardError = true;

                procEnscript.OutputDataReceived += (o, e) => {
                    if (!String.IsNullOrEmpty(e.Data))
                    {
                        Logger.Trace("BackupController.RunBackupSync: OutputDataReceived: {0}", e.Data);
                    }
                };

                procEnscript.ErrorDataReceived += (o, e) => {
                    if (!String.IsNullOrEmpty(e.Data))
                    {
                        Logger.Trace("BackupController.RunBackupSync: ErrorDataReceived: {0}", e.Data);
                    }
                };

                procEnscript.Start();
                // Asynchronous reading starts after Start, and both streams are drained, so the
                // child cannot stall on a full output or error pipe.
                procEnscript.BeginOutputReadLine();
                procEnscript.BeginErrorReadLine();
                
                //* Currently we've set timeout to 4 hours
                TimeSpan timeout = TimeSpan.FromHours(4);
                // The limit is counted from this point but checked only after each 10-minute wait,
                // so a run can last up to about 4 h 10 min before it is killed.
                DateTime limit = DateTime.Now + timeout;

                TimeSpan updateDelay = TimeSpan.FromMinutes(10);
                DateTime lastupdate = DateTime.Now;

                // WaitForExit returns true once the process ends; each false result is one
                // 10-minute timeout. lastupdate is never moved, so the logged time is the total
                // since start. After KillProcess the next wait returns true and the loop ends.
                while (!procEnscript.WaitForExit((int)updateDelay.TotalMilliseconds))
                {
                    Logger.Warn("BackupController.RunBackupSync: processing time is {0} and still working", 
                        (DateTime.Now - lastupdate).ToString(@"hh\:mm\:ss"));

                    Logger.Trace("BackupController.RunBackupSync: WorkingSet64: {0} VirtualMemorySize64: {1} PrivateMemorySize64: {2}",
                          SizeUtils.SizeSuffix(procEnscript.WorkingSet64),
                          SizeUtils.SizeSuffix(procEnscript.VirtualMemorySize64),
                          SizeUtils.SizeSuffix(procEnscript.PrivateMemorySize64));

                    this.LogFileSize(fileName);

                    if (limit < DateTime.Now)
                    {
                        Logger.Error("BackupController.RunBackupSync: execution time limit {0} reached. Stop process.", timeout.ToString(@"hh\:mm\:ss"));
                        this.KillProcess(procEnscript);
                    }
                }

                this.LogFileSize(fileName);
                // Disposal happens only after the loop sees the process exit, whether it ended by
                // itself or was killed.
                procEnscript.Dispose();
            });

            Logger.Trace("BackupController.RunBackupSync end; total execution time: " + (DateTime.Now - startTime).ToString(@"hh\:mm\:ss"));
        }

        /// <summary>
        /// Kills the process and waits for it to exit; any exception is logged and swallowed, so
        /// the caller's wait loop goes on.
        /// </summary>
        private void KillProcess(Process p)
        {
            Logger.Trace("BackupController.KillProcess: begin");
            try
            {
                p.Kill();
                p.WaitForExit();

                Logger.Trace("BackupController.KillProcess: stopped successfully");
            }
            catch (Exception ex)
            {
                Logger.Error("BackupController.KillProcess: {0}", ex.ToString());
            }

            Logger.Trace("BackupController.KillProcess: end");
        }

        private void LogFileSize(string fileName)
        {
            if (File.Exists(fileName))
            {
                var size = SizeUtils.SizeSuffix(new FileInfo(fileName).Length);
                Logger.Trace("BackupController.OutputFileSize: file size is {0}", size);
            }
            else
            {
                Logger.Trace("BackupController.OutputFileSize: file {0} does not exist", fileName);
            }
        }

        /// <summary>
        /// Oldest backup file name if exists, empty string otherwise. Backups are the .enex files
        /// named by backupFileNameFormat anywhere under the destination (stack\notebook\).
        /// </summary>
        public override string GetOldestBackupFile()
        {
            // EnumerateFiles with AllDirectories throws DirectoryNotFoundException if the backup
            // destination does not exist.
            return GetOldestBackupByName(
                Directory.EnumerateFiles(this.settingsModel.BackupDestination, "*.enex", SearchOption.AllDirectories),
                BackupController.backupFileNameFormat);
        }

        private string GetPathToEmbeddedENScript(string pathToENScript)
        {
            var result = pathToENScript;

            if (String.IsNullOrEmpty(pathToENScript))
            {
                return result;
            }

            var info = FileVersionInfo.GetVersionInfo(pathToENScript);
            var currentVersion = new Version(info.FileVersion.Replace(',', '.'));
            var oldestSupportedVersion = new Version("5.5.4.4236");

            if (currentVersion > oldestSupportedVersion)
            {
                result = System.IO.Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    @"exp1",
                    this.ENScriptExecutable);

                Logger.Trace("BackupController.GetPathToEmbeddedENScript: use embedded exporter: {0}", result);
            }

            Logger.Trace("BackupController.GetPathToEmbeddedENScript pathToEmbeddedEnscript: {0}", result);

            return result;
        }

        /// <summary>
        /// Looks for the App Paths key first under the current user, then under the local machine,
        /// and joins its Path value with the executable name; when neither key exists the result
        /// stays an empty string, which RunAsync treats as not installed.
        /// </summary>
        private string GetPathToENScript(string enScriptExecutableName)
        {
            Logger.Trace("BackupController.GetPathToENScript begin");

            var pathToEnscript = String.Empty;

            var registryPath = @"Software\Microsoft\Windows\CurrentVersion\App Paths\ENScript.exe";
            RegistryKey reg = Registry.CurrentUser.OpenSubKey(registryPath);
            if (reg == null)
            {
                reg = Registry.LocalMachine.OpenSubKey(registryPath);
            }

            if (reg != null)
            {
                string evernotePath = reg.GetValue("Path").ToString();
                reg.Close();
                pathToEnscript = Path.Combine(evernotePath, enScriptExecutableName);

                var info = FileVersionInfo.GetVersionInfo(pathToEnscript);
                Logger.Trace("BackupController.GetPathToENScript: installed ENScript.exe verison: {0}", info.FileVersion);
            }
            else
            {
                var message = "BackupController.GetPathToENScript app paths key is null";
                Logger.Error(message);
                new InvalidOperationException(message);
            }

            Logger.Trace("BackupController.GetPathToENScript pathToEnscript: {0}", pathToEnscript);

            Logger.Trace("BackupController.GetPathToENScript end");

            return pathToEnscript;
        }

        /// <summary>
        /// Logs the product version; this is separate from the file version that
        /// GetPathToEmbeddedENScript compares.
        /// </summary>
        private void OutputENScriptVersion(string pathToExe)
        {
            var info = FileVersionInfo.GetVersionInfo(pathToExe);
            var version = info.ProductVersion;
            Logger.Trace("BackupController.OutputENScriptVersion: {0}", version);
        }

        #endregion
    }
}
