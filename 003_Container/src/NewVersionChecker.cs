/*
 * Periodically checks a deployment server for a newer build of the entry assembly, on a background
 * thread that the constructor starts. Each check builds a report URL from the install id, license
 * type, backup size, app code and local version. It then reads the server's HTML directory listing
 * and picks the lowest listed version above the running one. Results go to VersionChecked
 * subscribers, and log files are uploaded after each listing that is read without error. Both
 * requestor delegates must be assigned within the first minute, because the first check calls them
 * and a missing one makes that check report no new version.
 */
using JoeBlogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

using Updater = Utils.Updater;
using LicenseType = Container.LicenseController.LicenseType;
using Utils;
using Humanizer;

namespace Container
{
    public class NewVersionChecker
    {
        public event EventHandler<VersionCheckedEventArgs> VersionChecked;

        
        /// <summary>
        /// Time of the last completed check. It starts from the value passed in and is then updated
        /// only in memory, after each check.
        /// </summary>
        private DateTime lastVersionCheckTime;
        private TimeSpan versionCheckPeriod;
        private string installId = string.Empty;
        private string deployUrl = string.Empty;
        private int appCode = -1;

        //form get license type and backup directory size
        public Func<LicenseType> LicenseRequestor;
        /// <summary>
        /// Both delegates are called on every check by GetVersionCheckUrlAsync, which throws
        /// InvalidOperationException if either is null.
        /// </summary>
        public Func<Task<int>> BackupDirectorySizeMbsRequestorAsync;

        public NewVersionChecker(string deployUrl, DateTime lastVersionCheckTime, TimeSpan versionCheckPeriod, int appCode)
        {
            this.lastVersionCheckTime = lastVersionCheckTime;
            this.versionCheckPeriod = versionCheckPeriod;
            this.appCode = appCode;
            this.deployUrl = deployUrl;
            this.installId = GetInstallId();

            // The thread starts here, so delegates and subscribers assigned after construction
            // only have the initial 60-second wait to be in place.
            Start();
        }

        public async Task<VersionCheckInfo> CheckForNewVersionAsync()
        {
            Logger.Trace("NewVersionChecker.CheckForNewVersionAsync begin");

            // These defaults come back unchanged on any failure, so a failed check reads as no new
            // version. CurrentVersionName may already be filled in.
            VersionCheckInfo result = new VersionCheckInfo
            {
                NewVersionAvailable = false,
                NewVersionName = string.Empty,
                CurrentVersionName = string.Empty
            };

            try
            {
                string localVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
                result.CurrentVersionName = localVersion;

                string versionCheckUrl = await GetVersionCheckUrlAsync();

                // Gets the lowest listed version above the running one, or an empty string when
                // there is none.
                string newestDirectoryName = await GetNextDirectoryName(Assembly.GetEntryAssembly().GetName().Version, versionCheckUrl);
                if (!string.IsNullOrEmpty(newestDirectoryName))
                {
                    if (new Version(localVersion).CompareTo(new Version(newestDirectoryName.Trim())) < 0)
                    {
                        result.NewVersionAvailable = true;
                        result.NewVersionName = newestDirectoryName.Trim();
                    }
                    Logger.Trace("NewVersionChecker.CheckForNewVersionAsync: localVersion: {0} serverVersion: {1}", localVersion, newestDirectoryName);
                }
                else
                {
                    Logger.Trace("Utils.CheckForNewVersionAsync: newestDirectoryName is empty");
                }
                
                //upload log files to server for later analysis 
                await LogUploader.Upload();
            }
            catch (Exception ex)
            {
                // Every exception ends up here and is not rethrown, including a missing requestor
                // delegate and a web error.
                Logger.Error("NewVersionChecker.CheckForNewVersionAsync can't check for new verison:");
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                Logger.Error(ex.ToString());
            }

            Logger.Trace("NewVersionChecker.CheckForNewVersionAsync end");
            return result;
        }

        private async Task<string> GetNextDirectoryName(Version currentVersion, string url)
        {
            List<string> directories = await GetDirectoryVersionNames(url);
            string nextVersionDirectory = string.Empty;
            // Sorting in ascending order makes the first entry above currentVersion the nearest
            // newer one. For current 1.2 and a listing of 2.0, 1.1, 1.3, the sort gives 1.1, 1.3,
            // 2.0, and 1.3 is returned.
            directories.Sort(new VersionComparer());

            Logger.Trace("NewVersionChecker.GetNextDirectoryName: sorted directories:");
            directories.ForEach(d => Logger.Trace("NewVersionChecker.GetNextDirectoryName: {0}", d));

            foreach (string d in directories)
            {
                if (currentVersion.CompareTo(new Version(d)) < 0)
                {
                    nextVersionDirectory = d;
                    break;
                }
            }

            Logger.Trace("NewVersionChecker.GetNextDirectoryName: nextVersionDirectory: {0}", nextVersionDirectory);
            return nextVersionDirectory;
        }

        private async Task<List<string>> GetDirectoryVersionNames(string url)
        {
            List<string> result = new List<string>();
            try
            {
                // The page is read as an HTML directory listing, and each anchor in it is a
                // candidate subdirectory.
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                string html = await Updater.Downloader.GetResponseFromServer(request);

                // Lazy, so each link of a line that holds several is a match of its own.
                Regex regex = new Regex("<a href=\".*?\">(?<name>.*?)</a>");
                MatchCollection matches = regex.Matches(html);
                
                if (matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        if (match.Success)
                        {
                            if (match.Groups.Count > 0)
                            {
                                string directory = match.Groups[0].ToString(); //something like <a href="145/">145/</a>
                                // Pulls the href value out of the whole anchor matched above. For
                                // <a href="1.4.2/">1.4.2/</a> this gives 1.4.2/.
                                regex = new Regex("(?<=\\bhref=\")[^\"]*");
                                Match m = regex.Match(directory);
                                string fileName = m.Value;

                                // Only links ending in a slash are kept, and only when the name
                                // with its slashes removed parses as a Version. notes.txt and old/
                                // are both dropped.
                                if (fileName.EndsWith("/"))
                                {
                                    fileName = fileName.Replace("/", string.Empty);
                                    Version ver;
                                    if (Version.TryParse(fileName, out ver))
                                    {
                                        result.Add(fileName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                Logger.Error("NewVersionChecker.GetDirectoryVersionNames:  Error accessing Url: {0}", url);
                // Rethrown after logging, so the catch in CheckForNewVersionAsync handles it.
                // Exceptions of other types are not caught here and reach that catch directly.
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Parses both strings on every comparison. Every entry that reaches it has already passed
        /// Version.TryParse.
        /// </summary>
        private class VersionComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                return new Version(x).CompareTo(new Version(y));
            }
        }

        private string GetInstallId()
        {
            // Reuses a stored id. Otherwise it creates a new GUID and stores it through
            // ConfigProvider, so later calls return the same value.
            if (ConfigProvider.Instance.InstallId_IsSet())
            {
                return ConfigProvider.Instance.InstallId;
            }
            else
            {
                Logger.Trace("NewVersionChecker.GetInstallId generate new install id");
                Guid guid = Guid.NewGuid();
                string result = guid.ToString();
                Logger.Trace("NewVersionChecker.GetInstallId new install id: {0}", result);
                ConfigProvider.Instance.InstallId = result;
                Logger.Trace("NewVersionChecker.GetInstallId saved to props");
                return result;
            }
        }

        private void Start()
        {
            Thread checkerThread = new Thread(new ThreadStart(() => { NewVersionCheck(this); } ));
            // A background thread, so this endless loop does not keep the process running at exit.
            checkerThread.IsBackground = true;
            checkerThread.Start();
        }

        /// <summary>
        /// versionChecker is the same instance as this, passed in from Start.
        /// </summary>
        private void NewVersionCheck(NewVersionChecker versionChecker)
        {
            //first check after start up is after waiting time
            int sleepTime = 60000;
            Logger.Trace("NewVersionCheck thread started. Wait for {0} msecs.", sleepTime);
            Thread.Sleep(sleepTime);

            DateTime checkTime = DateTime.Now;
            // The short sleep puts checkTime in the past, so the first pass of the loop takes the
            // check branch.
            Thread.Sleep(100);
            while(true)
            {
                
                if (checkTime < DateTime.Now)
                {
                    Logger.Trace("NewVersionCheck start checking");
                    // Checks only when a full period has passed since lastVersionCheckTime and the
                    // config allows it. With a one-day period and a last check an hour before
                    // startup, this pass is skipped and checkTime moves a full day ahead. The next
                    // check therefore comes about a day later and is noticed within one ten-minute
                    // sleep.
                    if (lastVersionCheckTime + versionCheckPeriod < DateTime.Now && VersionCheckingEnabled())
                    {
                        // Blocks this thread until the async check finishes.
                        VersionCheckInfo versionCheckInfo = AsyncHelpers.RunSync(CheckForNewVersionAsync);

                        if (versionCheckInfo.NewVersionAvailable)
                        {
                            Logger.Trace("NewVersionCheck new version available: {0}", versionCheckInfo.NewVersionName);
                        }
                        else
                        {
                            Logger.Trace("NewVersionCheck no new version");
                        }

                        //save last versin check time
                        lastVersionCheckTime = DateTime.Now;
                        
                        if (versionChecker.VersionChecked != null)
                        {
                            // Raised on this background thread with a null sender, so handlers run
                            // on this thread, not on the constructing one.
                            versionChecker.VersionChecked(null, new VersionCheckedEventArgs() { VersionCheckInfo = versionCheckInfo });
                        }
                    }
                    else
                    {
                        Logger.Trace("NewVersionCheck don't check: LastVersionCheckTime " + lastVersionCheckTime.ToString());
                    }

                    // Set whether or not a check ran, so the next evaluation waits a full period.
                    checkTime = DateTime.Now + versionCheckPeriod;
                    Logger.Trace("NewVersionCheck next version check at: " + checkTime);
                }
                else
                {
                    //sleep 10 minutes
                    Thread.Sleep(600 * 1000);
                }
            }
        }

		//check from config file
        private bool VersionCheckingEnabled()
        {
            // Defaults to enabled when the setting is missing or when reading it throws.
            bool result = true;

            try
            {
                if (ConfigProvider.Instance.CheckForNewVersion_IsSet())
                {
                    result = ConfigProvider.Instance.CheckForNewVersion;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }

            return result;
        }

        //call back to backupconsole for license type and backup directory size
        private async Task<string> GetVersionCheckUrlAsync()
        {
            if (LicenseRequestor == null)
                throw new InvalidOperationException("LicenseRequestor is null");

            if (BackupDirectorySizeMbsRequestorAsync == null)
                throw new InvalidOperationException("BackupDirectorySizeMbsRequestor is null");

            // Both values are gathered fresh on every check, so each report uses the current
            // license and backup size.
            LicenseType licenseType = LicenseRequestor();
            int backupDirectorySizeMbs = await BackupDirectorySizeMbsRequestorAsync();
            string localVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Encodes the install id, license type, backup size in MB, app code and local version
            // into the single value sent as the id query parameter.
            string code = GuidEncoder.Generate(GuidEncoder.GuidEncoderVersion.Zero, installId, licenseType, backupDirectorySizeMbs, appCode, localVersion);
            string reportUrl = string.Format("{0}?id={1}", deployUrl, code);
            return reportUrl;
        }
    }
}
