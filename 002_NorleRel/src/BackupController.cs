/*
 * Runs one backup of a remote MySQL database and a remote file tree into a new time-stamped local
 * folder, and finds the oldest such folder. MakeBackupAsync moves the work to a pool thread. There
 * MakeBackup checks the required settings, creates the folder, opens an SSH tunnel from a local
 * port to the database host, runs an external dump program against that local port, then copies a
 * remote directory with a WinSCP session. The dump program's stdout and stderr are appended to one
 * shared string under a lock, and two polling loops read that string to decide when the dump
 * started and when it finished. The tunnel and the dump process are released in a finally block
 * whichever step fails.
 */
namespace NorleRel
{
    #region

    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    using Container;

    using Renci.SshNet;

    using Utils;

    using WinSCP;

    using Session = WinSCP.Session;

    #endregion

    /// <summary>
    /// The backup controller.
    /// </summary>
    internal class BackupController : BackupControllerBase
    {
        #region Fields

        /// <summary>
        /// The forwarded port.
        /// Current implementation uses just one port.
        /// Hope, it will be free on user computer.
        /// </summary>
        private uint forwardedPort = 3310;

        /// <summary>
        /// The mysql process output
        /// </summary>
        private string mysqldumpOutput = string.Empty;

        /// <summary>
        /// Each backup is a folder named by its start time, e.g. 2024_March_05-14_30_00.
        /// </summary>
        private const string BackupDirectoryFormat = "yyyy_MMMM_dd-HH_mm_ss";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupController"/> class.
        /// </summary>
        /// <param name="customExceptionDetector">The custom exception detector.</param>
        public BackupController(BackupExceptionDetector customExceptionDetector)
            : base(customExceptionDetector)
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the oldest backup file.
        /// </summary>
        /// <returns>Oldest backup file name if exists, empty string otherwise.</returns>
        public override string GetOldestBackupFile()
        {
            // Passes every subdirectory of the backup destination to the base helper, together
            // with the same format PrepareBackupDirectory uses to name backup folders.
            return GetOldestBackupByName(Directory.EnumerateDirectories(this.settingsModel.BackupDestination), BackupDirectoryFormat);
        }

        /// <summary>
        /// Makes the backup.
        /// </summary>
        /// <returns>
        /// Task which executes backup creation.
        /// </returns>
        public override async Task MakeBackupAsync()
        {
            // Task.Run moves the blocking work off the caller's thread, because that work polls
            // the dump output for up to hours and waits on network transfers; any exception
            // MakeBackup throws comes back out of this await.
            await Task.Run(() =>
                {
                    this.MakeBackup();
                });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes the backup.
        /// </summary>
        private void MakeBackup()
        {
            Logger.Trace("BackupController.MakeBackup begin");

            // Check user inputs.
            this.EnsureAllSettingsAreSet();

            // Create directory.
            var backupDirectory = this.PrepareBackupDirectory();

            // 1. Start SSH port forwarding.
            SSHData sshData = null;

            // Mysql dump executing process
            Process mysqlDumpProcess = null;

            // The try covers only the steps that hold resources, which must be released on every
            // path; a failure in the settings check or the folder creation above leaves nothing
            // open.
            try
            {
                // The tunnel comes first because the dump connects to localhost on forwardedPort
                // and reaches the database only through it. If this call throws, sshData stays
                // null and BeginSSHWithPortForwarding has already disposed its own client.
                sshData = this.BeginSSHWithPortForwarding();

                // 2. Run mysqldump.
                mysqlDumpProcess = this.RunMySQLDump(backupDirectory);

                // 3. Download all data by FTP.
                this.DownloadDataByFTP(backupDirectory);
            }
            finally
            {
                // 4. Stop SSH port forwarding.
                this.EndSSHWithPortForwarding(sshData);

                // 5. Kill mysqldump process if exists.
                if (mysqlDumpProcess != null)
                {
                    // By now the dump has normally printed its final line and may have exited, in
                    // which case Kill throws. The catch only logs that, so Dispose below still
                    // runs and an exception already leaving the try is not replaced.
                    try
                    {
                        Logger.Trace("BackupController.MakeBackup will kill mysqldumpProcess");
                        mysqlDumpProcess.Kill();
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace("BackupController.MakeBackup: {0}", ex.ToString());
                    }

                    // Dispose releases the process object but does not end the process, hence the
                    // Kill attempt above.
                    mysqlDumpProcess.Dispose();
                }
            }

            Logger.Trace("BackupController.MakeBackup end");
        }

        /// <summary>
        /// Prepares the directory which will contain backup data.
        /// </summary>
        /// <returns>
        /// Backup directory
        /// </returns>
        private string PrepareBackupDirectory()
        {
            Logger.Trace("BackupController.PrepareBackupDirectory begin");

            // MMMM writes the full month name of the current culture, so folder names depend on
            // the culture the program runs under.
            string backupDirectory = Path.Combine(
                this.settingsModel.BackupDestination, 
                DateTime.Now.ToString(BackupDirectoryFormat));

            Logger.Trace("BackupController.PrepareBackupDirectory: backupDirectory: {0}", backupDirectory);
            // Two backups started within the same second map to the same folder name; the older
            // contents are deleted recursively so the new backup never mixes with them.
            if (Directory.Exists(backupDirectory))
            {
                Directory.Delete(backupDirectory, true);
            }

            Directory.CreateDirectory(backupDirectory);

            Logger.Trace("BackupController.PrepareBackupDirectory end");
            return backupDirectory;
        }

        /// <summary>
        /// Downloads entire directory by FTP.
        /// </summary>
        private void DownloadDataByFTP(string backupDirectory)
        {
            Logger.Trace("BackupController.DownloadDataByFTP begin");

            // These getters throw NotImplementedException when their setting is empty, so a
            // missing host, user or remote directory fails here, before the data folder is made.
            Logger.Trace("BackupController.DownloadDataByFTP: protocol: {0}", NorleRelConfigProvider.Instance.FTPProtocol);
            Logger.Trace("BackupController.DownloadDataByFTP: host: {0}", NorleRelConfigProvider.Instance.FTPHostName);
            Logger.Trace("BackupController.DownloadDataByFTP: user: {0}", NorleRelConfigProvider.Instance.FTPUserName);
            Logger.Trace("BackupController.DownloadDataByFTP: wpdirectory: {0}", NorleRelConfigProvider.Instance.FTPWPDirectory);

            string dataDirectoryName = "data";
            string backupDestination = Path.Combine(backupDirectory, dataDirectoryName);

            Logger.Trace("BackupController.DownloadDataByFTP: backup destination: {0}", backupDestination);

            // Clears any earlier copy so the synchronization below starts from an empty data
            // folder.
            if (Directory.Exists(backupDestination))
            {
                Directory.Delete(backupDestination, true);
            }

            Directory.CreateDirectory(backupDestination);

            // Setup session options
            SessionOptions sessionOptions = new SessionOptions
                {
                    Protocol = NorleRelConfigProvider.Instance.FTPProtocol,
                    HostName = NorleRelConfigProvider.Instance.FTPHostName,
                    PortNumber = NorleRelConfigProvider.Instance.FTPPort,
                    UserName = NorleRelConfigProvider.Instance.FTPUserName,
                    Password = NorleRelConfigProvider.Instance.FTPPassword,
                    GiveUpSecurityAndAcceptAnySshHostKey = true
                };

            // The using block disposes the session on every path, closing the connection even when
            // Open or the synchronization throws. SynchronizationMode.Local copies from the remote
            // directory into backupDestination; the two false arguments turn off removing files
            // and mirroring, and SynchronizationCriteria.Time compares files by modification time.
            // The handler is attached before Open so every transfer is logged, and Check throws if
            // any transfer failed, which fails the whole backup.
            using (Session session = new Session())
            {
                // Subscribe for the events
                session.FileTransferred += this.FileTransferred;

                // Connect
                session.Open(sessionOptions);

                // Synchronize files
                SynchronizationResult synchronizationResult = session.SynchronizeDirectories(
                    SynchronizationMode.Local, 
                    backupDestination, 
                    NorleRelConfigProvider.Instance.FTPWPDirectory, 
                    false, 
                    false, 
                    SynchronizationCriteria.Time);

                // Check for error
                synchronizationResult.Check();
            }

            Logger.Trace("BackupController.DownloadDataByFTP end");
        }

        /// <summary>
        /// Called when [file transferred].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TransferEventArgs"/> instance containing the event data.</param>
        private void FileTransferred(object sender, TransferEventArgs e)
        {
            // The session calls this once per file during the synchronization, and e.Error is null
            // on success. It only logs, since failures also end up in the synchronization result
            // checked afterwards.
            if (e.Error == null)
            {
                Logger.Trace("BackupController.FileTransferred: Download of {0} succeeded", e.FileName);
            }
            else
            {
                Logger.Trace("BackupController.FileTransferred: Download of {0} failed: {1}", e.FileName, e.Error);
            }
        }

        /// <summary>
        /// Ensures the all settings are set.
        /// </summary>
        private void EnsureAllSettingsAreSet()
        {
            Logger.Trace("BackupController.EnsureAllSettingsAreSet begin");

            // Settings are checked in SSH, FTP, MySQL order and the first missing one throws, so
            // the user is told about one setting at a time.
            this.CheckSSHSettings();

            this.CheckFTPSettings();

            this.CheckMySQLSettings();

            Logger.Trace("BackupController.EnsureAllSettingsAreSet end");
        }

        /// <summary>
        /// Checks the ssh settings.
        /// </summary>
        /// <exception cref="SettingsAreNotSetException">A setting is not set.</exception>
        private void CheckSSHSettings()
        {
            Logger.Trace("BackupController.CheckSSHSettings: begin");

            // Each missing value throws SettingsAreNotSetException carrying the setting's name;
            // CustomBackupExceptionDetector turns that name into the message asking the user to
            // fill it in on the Settings tab.
            string settingsName = "SSHHostName";
            if (!NorleRelConfigProvider.Instance.SSHHostName_IsSet())
            {
                Logger.Trace("BackupController.CheckSSHSettings: {0} is not set", settingsName);
                throw new SettingsAreNotSetException(settingsName);
            }

            Logger.Trace("BackupController.CheckSSHSettings: {0}:{1}", settingsName, NorleRelConfigProvider.Instance.SSHHostName);

            // SSHPort_IsSet only tests for a non-empty string. Reading SSHPort on the log line
            // below parses it with int.Parse, so non-numeric text throws FormatException here
            // rather than a settings exception.
            settingsName = "SSHPort";
            if (!NorleRelConfigProvider.Instance.SSHPort_IsSet())
            {
                Logger.Trace("BackupController.CheckSSHSettings: {0} is not set", settingsName);
                throw new SettingsAreNotSetException(settingsName);
            }

            Logger.Trace("BackupController.CheckSSHSettings: {0}:{1}", settingsName, NorleRelConfigProvider.Instance.SSHPort);

            settingsName = "SSHUserName";
            if (!NorleRelConfigProvider.Instance.SSHUserName_IsSet())
            {
                Logger.Trace("BackupController.CheckSSHSettings: {0} is not set", settingsName);
                throw new SettingsAreNotSetException(settingsName);
            }

            Logger.Trace("BackupController.CheckSSHSettings: {0}:{1}", settingsName, NorleRelConfigProvider.Instance.SSHUserName);

            settingsName = "SSHPassword";
            if (!NorleRelConfigProvider.Instance.SSHPassword_IsSet())
            {
                Logger.Trace("BackupController.CheckSSHSettings: {0} is not set", settingsName);
                throw new SettingsAreNotSetException(settingsName);
            }

            // Do not tell password in plain text
            Logger.Trace("BackupController.CheckSSHSettings: {0}:******", settingsName, NorleRelConfigProvider.Instance.SSHPassword);

            Logger.Trace("BackupController.CheckSSHSettings: end");
        }

        /// <summary>
        /// Checks the ftp settings.
        /// </summary>
        /// <exception cref="SettingsAreNotSetException">A setting is not set.</exception>
        private void CheckFTPSettings()
        {
            // Reading FTPProtocol below parses the stored text with Enum.Parse, so text that names
            // no WinSCP.Protocol member throws ArgumentException at this point.
            string settingsName = "FTPProtocol";
            if (!NorleRelConfigProvider.Instance.FTPProtocol_IsSet())
            {
                Logger.Trace("BackupController.EnsureAllSettingsAreSet: {0} is not set", settingsName);
                throw new SettingsAreNotSetException(settingsName);
            }

            Logger.Trace("BackupController.EnsureAllSettingsAreSet: {0}:{1}", settingsName, NorleRelConfigProvider.Instance.FTPProtocol);
        }

        /// <summary>
        /// Checks the my SQL settings.
        /// </summary>
        /// <exception cref="SettingsAreNotSetException">A setting is not set.</exception>
        private void CheckMySQLSettings()
        {
            Logger.Trace("BackupController.CheckMySQLSettings begin");

            // Host, user, password and database name are required here. MySQLPort is first read
            // when the tunnel is built in BeginSSHWithPortForwarding, and its getter throws there
            // if the setting is empty.
            string propertyName = "MySQLHostName";
            if (!NorleRelConfigProvider.Instance.MySQLHostName_IsSet())
            {
                Logger.Trace("BackupController.CheckMySQLSettings: {0} is not set", propertyName);
                throw new SettingsAreNotSetException(propertyName);
            }

            Logger.Trace("BackupController.CheckMySQLSettings: {0}:{1}", propertyName, NorleRelConfigProvider.Instance.MySQLHostName);

            propertyName = "MySQLUserName";
            if (!NorleRelConfigProvider.Instance.MySQLUserName_IsSet())
            {
                Logger.Trace("BackupController.CheckMySQLSettings: {0} is not set", propertyName);
                throw new SettingsAreNotSetException(propertyName);
            }

            Logger.Trace("BackupController.CheckMySQLSettings: {0}:{1}", propertyName, NorleRelConfigProvider.Instance.MySQLUserName);

            propertyName = "MySQLPassword";
            if (!NorleRelConfigProvider.Instance.MySQLPassword_IsSet())
            {
                Logger.Trace("BackupController.CheckMySQLSettings: {0} is not set", propertyName);
                throw new SettingsAreNotSetException(propertyName);
            }

            // Do not tell password in plain text
            Logger.Trace("BackupController.CheckMySQLSettings: {0}:******", propertyName);

            propertyName = "MySQLDatabaseName";
            if (!NorleRelConfigProvider.Instance.MySQLDatabaseName_IsSet())
            {
                Logger.Trace("BackupController.CheckMySQLSettings: {0} is not set", propertyName);
                throw new SettingsAreNotSetException(propertyName);
            }

            Logger.Trace("BackupController.CheckMySQLSettings: {0}:{1}", propertyName, NorleRelConfigProvider.Instance.MySQLDatabaseName);

            Logger.Trace("BackupController.CheckMySQLSettings end");
        }

        /// <summary>
        /// Runs the mySQL dump.
        /// </summary>
        /// <param name="backupDirectory">
        /// The backup directory.
        /// </param>
        private Process RunMySQLDump(string backupDirectory)
        {
            Logger.Trace("BackupController.RunMySQLDump begin");

            // Mysql dump executing process
            string exePath = "mysqlagent.exe";
            // No directory is given, so Windows finds the program from its bare file name.
            const string exportFileTemplate = "backup.sql";

            Process process = new Process();
            process.StartInfo.FileName = exePath;
            string exportFileName = Path.Combine(backupDirectory, exportFileTemplate);
            Logger.Trace("BackupController.RunMySQLDump: forwardedPort: {0}", this.forwardedPort);
            Logger.Trace("BackupController.RunMySQLDump: mysql user: {0}", NorleRelConfigProvider.Instance.MySQLUserName);
            Logger.Trace("BackupController.RunMySQLDump: mysql database: {0}", NorleRelConfigProvider.Instance.MySQLDatabaseName);
            Logger.Trace("BackupController.RunMySQLDump: exportFileName: {0}", exportFileName);

            // The dump connects to localhost on forwardedPort, the local end of the SSH tunnel,
            // not to MySQLHostName. Each value goes through QuoteArgument so that spaces or quotes
            // inside it stay within one argument.
            string arguments =
                string.Format(
                    @"--verbose -R -P {0} -h localhost -u {1} -p {2} --password={3} --result-file={4}", 
                    this.forwardedPort, 
                    QuoteArgument(NorleRelConfigProvider.Instance.MySQLUserName), 
                    QuoteArgument(NorleRelConfigProvider.Instance.MySQLDatabaseName), 
                    QuoteArgument(NorleRelConfigProvider.Instance.MySQLPassword), 
                    QuoteArgument(exportFileName));
            process.StartInfo.Arguments = arguments;
            // Redirection needs UseShellExecute false; CreateNoWindow keeps a console window from
            // appearing.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;

            // Handlers are attached and the shared output is reset before Start and the
            // Begin…ReadLine calls, so no line from this run is missed and no text from an earlier
            // run is matched. Both streams feed the same string, so a progress line counts
            // whichever stream it arrives on.
            process.OutputDataReceived += this.mysqlDumpProcess_OutputDataReceived;
            process.ErrorDataReceived += this.mysqlDumpProcess_ErrorDataReceived;

            this.mysqldumpOutput = string.Empty;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            try
            {
                // Starting is checked first with a two-minute limit, so a dump that never begins
                // fails quickly instead of waiting out the twelve-hour finish limit.
                this.WaitForMysqldumpStartDumping();
                this.WaitForMysqldumpFinishDumping();
            }
            catch (Exception)
            {
                // The caller never gets the process, so it is ended here.
                if (!process.HasExited)
                {
                    // HasExited is checked first because Kill on an exited process throws, which
                    // would replace the wait method's exception.
                    process.Kill();
                }

                process.Dispose();
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }

            Logger.Trace("BackupController.RunMySQLDump end");
            // The process is returned, possibly already exited, so MakeBackup can kill and dispose
            // it in its finally block.
            return process;
        }

        /// <summary>
        /// Quotes a value so that it is passed as one command line argument.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The quoted value.</returns>
        private static string QuoteArgument(string value)
        {
            // Builds one argument in the Windows command-line quoting form. Backslashes are
            // counted and held until the next character decides how many to write: before a quote
            // they are doubled plus one escaping backslash, before any other character they are
            // written unchanged. For a\"b the result is "a\\\"b".
            StringBuilder builder = new StringBuilder("\"");
            int backslashes = 0;
            // A null value gives an empty quoted argument, just the two quote marks.
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }

                builder.Append('\\', c == '"' ? (backslashes * 2) + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }

            // Trailing backslashes are doubled because the closing quote follows them; C:\dir\
            // becomes "C:\dir\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Waits for Mysql dump to finish dumping.
        /// </summary>
        private void WaitForMysqldumpFinishDumping()
        {
            Logger.Trace("BackupController.WaitForMysqldumpFinishDumping: begin");

            // The finish wait allows up to twelve hours. It polls the shared output once a second
            // and stops early on either the disconnect line or an error line.
            TimeSpan timeLimit = TimeSpan.FromHours(12);

            string lastPiece = "-- Disconnecting from localhost...";
            string errorSign = "mysqldump: Got error:";
            bool isMysqldumpExited = false;

            DateTime limit = DateTime.Now + timeLimit;
            do
            {
                // This lock matches the lock in both data handlers, which append to
                // mysqldumpOutput on other threads while this loop reads it.
                lock (this)
                {
                    if (this.mysqldumpOutput.Contains(lastPiece))
                    {
                        // done
                        isMysqldumpExited = true;
                        // A break inside the lock leaves both the lock and the do-while loop.
                        break;
                    }

                    // An error line ends the wait at once with isMysqldumpExited still false, so
                    // the exception below is thrown without waiting out the limit.
                    if (this.mysqldumpOutput.Contains(errorSign))
                    {
                        break;
                    }
                }

                // Sleeping outside the lock lets the handlers append between checks.
                System.Threading.Thread.Sleep(1000);
            }
            while (DateTime.Now < limit);

            // Reached with the flag false on an error line or when the twelve hours run out; the
            // full output is logged to show which.
            if (!isMysqldumpExited)
            {
                Logger.Error("BackupController.WaitForMysqldumpFinishDumping: mysqldump is not finished, output: {0}", this.mysqldumpOutput);
                throw new InvalidOperationException("Database dumping is not finished. Please contact support.");
            }

            Logger.Trace("BackupController.WaitForMysqldumpFinishDumping: end");
        }

        /// <summary>
        /// Waits for MySQL Dump to start dumping
        /// </summary>
        private void WaitForMysqldumpStartDumping()
        {
            Logger.Trace("BackupController.WaitForMysqldumpStartDumping: begin");

            bool isDumpStarted = false;
            TimeSpan timeLimit = TimeSpan.FromMinutes(2);
            // Contains matches this text anywhere in the joined output, so it counts even when it
            // sits in the middle of a received line.
            string firstPiece = "-- Retrieving";

            DateTime limit = DateTime.Now + timeLimit;
            do
            {
                lock (this)
                {
                    if (this.mysqldumpOutput.Contains(firstPiece))
                    {
                        // done
                        isDumpStarted = true;
                        break;
                    }
                }

                System.Threading.Thread.Sleep(1000);
            }
            while (DateTime.Now < limit);

            // The logged output shows what the program printed during the two minutes instead of
            // the marker.
            if (!isDumpStarted)
            {
                Logger.Error("BackupController.WaitForMysqldumpStartDumping: dumping is not started: {0}", this.mysqldumpOutput);
                throw new InvalidOperationException("Database dumping is not started. Please contact support.");
            }

            Logger.Trace("BackupController.WaitForMysqldumpStartDumping: end");
        }

        /// <summary>
        /// Handles the ErrorDataReceived event of the mysqlDumpProcess control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="DataReceivedEventArgs"/> instance containing the event data.
        /// </param>
        private void mysqlDumpProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Runs on another thread for each stderr line. e.Data is null once the stream ends,
            // and adding null to a string leaves it unchanged. Lines are joined without
            // separators, so the markers are searched in one continuous string.
            lock (this)
            {
                Logger.Trace("BackupController.mysqlDumpProcess_ErrorDataReceived: {0}", e.Data);
                this.mysqldumpOutput += e.Data;
            }
        }

        /// <summary>
        /// Handles the OutputDataReceived event of the mysqlDumpProcess control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="DataReceivedEventArgs"/> instance containing the event data.
        /// </param>
        private void mysqlDumpProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Stdout lines go into the same string under the same lock as stderr, so the wait
            // methods see both streams together.
            lock (this)
            {
                Logger.Trace("BackupController.mysqlDumpProcess_OutputDataReceived: {0}", e.Data);
                this.mysqldumpOutput += e.Data;
            }
        }

        /// <summary>
        /// Begins the ssh with port forwarding.
        /// </summary>
        private SSHData BeginSSHWithPortForwarding()
        {
            Logger.Trace("BackupController.BeginSSHWithPortForwarding begin");
            // Created before the try so the catch can dispose a client that connected even though
            // the port setup then failed.
            SSHData sshData = new SSHData();
            try
            {
                Logger.Trace("BackupController.BeginSSHWithPortForwarding: host: {0}", NorleRelConfigProvider.Instance.SSHHostName);
                Logger.Trace("BackupController.BeginSSHWithPortForwarding: port: {0}", NorleRelConfigProvider.Instance.SSHPort);
                Logger.Trace("BackupController.BeginSSHWithPortForwarding: user: {0}", NorleRelConfigProvider.Instance.SSHUserName);
                 Logger.Trace("BackupController.BeginSSHWithPortForwarding: forwarded port: {0} (assume it is free)", this.forwardedPort);
                 Logger.Trace("BackupController.BeginSSHWithPortForwarding: mysql host: {0}", NorleRelConfigProvider.Instance.MySQLHostName);
                 Logger.Trace("BackupController.BeginSSHWithPortForwarding: mysql port: {0}", NorleRelConfigProvider.Instance.MySQLPort);

                // The client authenticates with the SSH user name and password. Connect throws
                // SshAuthenticationException on bad credentials, which
                // CustomBackupExceptionDetector maps to its access-denied message.
                sshData.Client = new SshClient(
                    NorleRelConfigProvider.Instance.SSHHostName,
                    NorleRelConfigProvider.Instance.SSHPort,
                    NorleRelConfigProvider.Instance.SSHUserName,
                    NorleRelConfigProvider.Instance.SSHPassword);
                sshData.Client.Connect();

                // Listens on localhost:forwardedPort and carries each connection through the SSH
                // session to MySQLHostName:MySQLPort, so the database host name is resolved on the
                // SSH server's side. The port setting is cast from int to uint.
                sshData.Port = new ForwardedPortLocal(
                    "localhost",
                    this.forwardedPort,
                    NorleRelConfigProvider.Instance.MySQLHostName,
                    (uint)NorleRelConfigProvider.Instance.MySQLPort);
                // The port is added to the client before Start because it sends its traffic over
                // that client's connection.
                sshData.Client.AddForwardedPort(sshData.Port);

                // Raised on the tunnel's own thread, where a throw would end the program; the dump
                // that needed the tunnel fails and fails the backup instead.
                sshData.Port.Exception += (sender, e) =>
                    {
                        Logger.Error("BackupController.BeginSSHWithPortForwarding: Port.Exception: {0}", e.Exception.ToString());
                    };

                // Opens the local listener on forwardedPort; if this throws, the catch below
                // disposes the already connected client.
                sshData.Port.Start();
            }
            catch (Exception ex)
            {
                Logger.Error("BackupController.BeginSSHWithPortForwarding exception: {0}", ex.ToString());
                // The caller never gets sshData, so the client is closed here.
                if (sshData.Client != null)
                {
                    sshData.Client.Dispose();
                }

                throw ex;
            }

            Logger.Trace("BackupController.BeginSSHWithPortForwarding end");
            // Client and Port are both set whenever this returns, and EndSSHWithPortForwarding
            // relies on that.
            return sshData;
        }

        /// <summary>
        /// Ends the ssh with port forwarding.
        /// </summary>
        /// <param name="sshdata">The SSH data.</param>
        private void EndSSHWithPortForwarding(SSHData sshdata)
        {
            Logger.Trace("BackupController.EndSSHWithPortForwarding begin");

            // sshdata is null only when BeginSSHWithPortForwarding threw, and that method has
            // already disposed its client.
            if (sshdata != null)
            {
                // The forwarded port is stopped first, then the session it runs over is
                // disconnected and disposed.
                sshdata.Port.Stop();
            sshdata.Client.Disconnect();
            sshdata.Client.Dispose();
            }
            else
            {
                Logger.Trace("BackupController.EndSSHWithPortForwarding: sshdata is null, so nothing to stop");
            }
            Logger.Trace("BackupController.EndSSHWithPortForwarding end");
        }

        /// <summary>
        /// The SSH client and its forwarded port.
        /// </summary>
        private class SSHData
        {
            /// <summary>
            /// Filled by BeginSSHWithPortForwarding and released by EndSSHWithPortForwarding; the
            /// client and its port are kept together so cleanup can stop the port and close its
            /// client.
            /// </summary>
            public SshClient Client { get; set; }

            public ForwardedPortLocal Port { get; set; }
        }

        #endregion
    }
}
