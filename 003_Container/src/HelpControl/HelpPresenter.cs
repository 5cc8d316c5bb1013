/*
 * Connects the help view to HelpModel. The constructor subscribes to model and view events and
 * fills the view once. After that, each view event opens a link, shows an update dialog, or builds
 * a sub-form from its own model, view and presenter. License display is recomputed at construction
 * and on every LicenseChecked by comparing the expiry with the current time. An expired result
 * also shows a tray balloon, and clicking it opens the license entry form. The balloon handlers
 * are attached for each expired result and detached when the balloon closes.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using Container.HelpControl.Feedback;
using Container.HelpControl.InputLicense;
using Container.HelpControl.SupportTicket;

namespace Container.HelpControl
{
    public class HelpPresenter
    {
        private HelpModel model;
        private IHelpView view;
        private NotifyIcon notifyIcon;
        private MainForm mainForm;
        private SystemInfo sysInfo = null;
        private LicenseController licenseController = null;

        public HelpPresenter(HelpModel model, IHelpView view, MainForm main, NotifyIcon notifyIcon, LicenseController licenseController, SystemInfo sysInfo)
        {
            this.model = model;
            this.view = view;
            this.notifyIcon = notifyIcon;
            this.mainForm = main;
            this.sysInfo = sysInfo;

            this.model.LicenseChecked += model_LicenseChecked;

            this.view.CreateSupportTicket += view_CreateSupportTicket;
            this.view.ProvideFeedback += view_ProvideFeedback;
            this.view.InputLicense += view_InputLicense;
            this.view.CheckVersion += View_CheckVersion;
            this.view.OpenOnlineKB += view_OpenOnlineKB;
            this.view.OpenWebsiteLink += view_OpenWebsiteLink;

            // Assigned before RefreshView, which may show the expired-license balloon whose click
            // handler needs licenseController.
            this.licenseController = licenseController;
            RefreshView();
        }

        /// <summary>
        /// The version check is awaited first, and only the new-version branch asks for the version
        /// name, which relies on the result that IsNewVersionAvailable has just stored.
        /// </summary>
        private async Task View_CheckVersion()
        {
            // The download link is passed in both cases, and the using block disposes the dialog
            // once ShowDialog returns.
            using (UpdateCheckedForm f = new UpdateCheckedForm(model.GetNewVersionDownloadLink(), mainForm.Icon, model.GetLogo()))
            {
                string message = string.Empty;
                if (await model.IsNewVersionAvailable() == true)
                {
                    message =   $"The new version {model.GetNewVersionName()} of {model.GetAppName()} is available. Your version is {model.GetVersion()}.{Environment.NewLine}" +
                                $"Do you want to download new version now?";
                    f.SetWindowMode(UpdateCheckViewWindowMode.NewVersionAvailable);
                }
                else
                {
                    message = $"You already have the latest version of {model.GetAppName()} installed.";
                    f.SetWindowMode(UpdateCheckViewWindowMode.NoNewVersion);
                }

                f.SetMessage(message);
                f.ShowDialog();
            }
        }

        private void view_OpenWebsiteLink()
        {
            Utils.WebLinksOpener.OpenLink(model.GetWebsiteLink());
        }

        private void view_OpenOnlineKB()
        {
            Utils.WebLinksOpener.OpenLink(model.GetOnlineKBLink());
        }

        private void view_InputLicense()
        {
            // These locals named model and view hide the presenter's fields of the same names
            // inside this method.
            InputLicenseModel model = new InputLicenseModel(licenseController);
            IInputLicenseView view = new InputLicenseView(sysInfo.BuyLink);
            InputLicensePresenter presenter = new InputLicensePresenter(model, view);
            view.ShowView();
        }

        private void view_ProvideFeedback()
        {
            var feedbackModel = new SendFeedbackModel(model.GetAppName(), mainForm.Icon, sysInfo);
            ISendFeedbackView feedbackView = new SendFeedbackView();
            SendFeedbackPresenter feedbackPresenter = new SendFeedbackPresenter(feedbackModel, feedbackView);
            feedbackView.ShowView();
        }

        private void view_CreateSupportTicket()
        {
            var ticketModel = new CreateSupportTicketModel(mainForm.Icon, sysInfo);
            ICreateSupportTicketView ticketView = new CreateSupportTicketView();
            CreateSupportTicketPresenter ticketPresenter = new CreateSupportTicketPresenter(ticketModel, ticketView);
            ticketView.ShowView();
        }

        private void model_LicenseChecked(object sender, EventArgs e)
        {
            ProcessLicenseInfo(model.GetLicenseInfo());
        }

        private void RefreshView()
        {
            view.SetCopyrightText(model.GetCopyrightText());
            ProcessLicenseInfo(model.GetLicenseInfo());
            view.SetLogo(model.GetLogo());
            view.SetVersionText("Version: " + model.GetVersion());
            view.SetWebsiteLink(model.GetWebsiteLink());
            view.SetOnlineKBText("Online Knowledge Base");
        }

        private void ProcessLicenseInfo(LicenseInfo licenseInfo)
        {
            // The comparison is strict, so an expiry equal to the current moment already counts as
            // expired.
            bool valid = licenseInfo.ExpireDateTime > DateTime.Now;

            view.SetLicenseValidity(valid);

            string licenseInfoText = string.Empty;
            if (valid)
            {
                // The format gives the day without a leading zero, an abbreviated month name and a
                // four-digit year, in the current culture, with no time part.
                licenseInfoText = $"{licenseInfo.LicenseType.ToString()} license; expires on {licenseInfo.ExpireDateTime.Date:d MMM yyyy}";
                view.SetInputLicenseKeyButtonText("Prolong License");
            }
            else
            {
                licenseInfoText = $"{licenseInfo.LicenseType.ToString()} license expired on {licenseInfo.ExpireDateTime:d MMM yyyy}. {model.GetLicenseExpiredActionMessage()}.";
                view.SetInputLicenseKeyButtonText("Apply Full License");
                // Each expired result adds another pair of handlers. If several are processed
                // before a balloon closes, the pairs stack up.
                notifyIcon.BalloonTipClosed += notifyIcon_LicenseExpiredBalloonTipClosed;
                notifyIcon.BalloonTipClicked += notifyIcon_LicenseExpiredBalloonTipClicked;
                // The balloon requests a 30000 millisecond display with an error icon.
                notifyIcon.ShowBalloonTip(30000, model.GetBalloonTitle(), $"License expired. {model.GetLicenseExpiredActionMessage()}. Click here to fix.", ToolTipIcon.Error);
            }

            view.SetLicenseText(licenseInfoText);
        }

        private void notifyIcon_LicenseExpiredBalloonTipClicked(object sender, EventArgs e)
        {
            mainForm.Show();
            mainForm.mainTabControl.SelectedTab = mainForm.aboutTab;

            InputLicenseModel model = new InputLicenseModel(licenseController);
            // Unlike view_InputLicense, this view sits in a using block, so it is disposed as soon
            // as ShowView returns.
            using(IInputLicenseView view = new InputLicenseView(sysInfo.BuyLink))
            {
                InputLicensePresenter presenter = new InputLicensePresenter(model, view);
                view.ShowView();
            }
        }

        private void notifyIcon_LicenseExpiredBalloonTipClosed(object sender, EventArgs e)
        {
            // Each -= removes only one registration, so a single close undoes one of the pairs
            // added in ProcessLicenseInfo.
            notifyIcon.BalloonTipClosed -= notifyIcon_LicenseExpiredBalloonTipClosed;
            notifyIcon.BalloonTipClicked -= notifyIcon_LicenseExpiredBalloonTipClicked;
        }
    }
}
