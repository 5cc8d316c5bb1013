/*
 * Holds what the help page displays: text and links from a SystemInfo, a logo bitmap, the entry
 * assembly's version, the current license info and the result of the latest version check. The
 * license info starts as a trial that expires at construction time. Either license handler
 * replaces it and raises LicenseChecked so listeners can read it again. IsNewVersionAvailable must
 * finish before GetNewVersionName is called, because the name comes from the stored check result.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;

namespace Container.HelpControl
{
    public class HelpModel
    {
        public event EventHandler LicenseChecked;

        public string GetCopyrightText()
        {
            return sysInfo.CopyrightText;
        }

        public LicenseInfo GetLicenseInfo()
        {
            return licenseInfo;
        }

        public string GetLicenseExpiredActionMessage()
        {
            return sysInfo.LicenseExpiredActionMessage;
        }

        public string GetBalloonTitle()
        {
            return sysInfo.BalloonTitle;
        }

        public Bitmap GetLogo()
        {
            return logo;
        }

        public async Task<bool> IsNewVersionAvailable()
        {
            VersionCheckInfo versionCheckInfo = await versionChecker.CheckForNewVersionAsync();
            // The result is kept so that GetNewVersionName can read the version name after this
            // call returns.
            latestVersionCheckInfo = versionCheckInfo;
            return latestVersionCheckInfo.NewVersionAvailable;
        }

        public string GetNewVersionDownloadLink()
        {
            return sysInfo.UpdateVersionLink;
        }

        public string GetNewVersionName()
        {
            // latestVersionCheckInfo is null until IsNewVersionAvailable has completed at least
            // once, so this call needs that order.
            return latestVersionCheckInfo.NewVersionName;
        }

        public string GetAppName()
        {
            return sysInfo.MainFormText;
        }

        /// <summary>
        /// The expiry equals the construction time, so any later check of ExpireDateTime &gt;
        /// DateTime.Now treats this initial value as expired until a handler supplies real info.
        /// </summary>
        private LicenseInfo licenseInfo = new LicenseInfo(LicenseController.LicenseType.Trial, DateTime.Now);
        private NewVersionChecker versionChecker = null;
        private VersionCheckInfo latestVersionCheckInfo = null;
        private SystemInfo sysInfo = null;
        private Bitmap logo = null;

        public HelpModel(SystemInfo sysInfo, Bitmap aboutPageIcon, NewVersionChecker versionChecker)
        {
            this.sysInfo = sysInfo;
            this.logo = aboutPageIcon;
            this.versionChecker = versionChecker;
        }

        public string GetVersion()
        {
            // Reads the version of the process's entry assembly, not of this class's assembly,
            // formatted as four dot-separated parts.
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        public string GetWebsiteLink()
        {
            return sysInfo.AboutWebsiteLink;
        }

        public string GetOnlineKBLink()
        {
            return sysInfo.OnlineKBLink;
        }

        public void licenseController_ProcessingAllowed(object sender, LicenseEventArgs e)
        {
            // Stores the supplied info exactly as the disallowed handler does, so whoever reads it
            // judges validity only from its fields.
            licenseInfo = e.LicenseInfo;
            RaiseLicenseChecked();
        }

        public void licenseController_ProcessingDisallowed(object sender, LicenseEventArgs e)
        {
            licenseInfo = e.LicenseInfo;
            RaiseLicenseChecked();
        }

        private void RaiseLicenseChecked()
        {
            // With no subscribers the null-conditional call does nothing.
            LicenseChecked?.Invoke(this, EventArgs.Empty);
        }
    }
}
