/*
 * A user control for a product help page. A presenter fills its labels, link texts, logo and
 * license colour through the setter methods. Each button or link click is passed on, unchanged, as
 * a parameterless event for that presenter to handle. The update check is the only asynchronous
 * path, and its button stays disabled while the awaited handler runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Container.HelpControl
{
    /// <summary>
    /// View with the basic product information
    /// about version, copyright, version and support
    /// information.
    /// </summary>
    
    public class HelpView : UserControl, IHelpView
    {
        private Button checkForUpdatesButton;
        private Label versionLabel;
        private Label nameLabel;
        private LinkLabel websiteLinkLabel;
        private Button getFeedbackButton;
        private Button createSupportTicketButton;
        private Button applyLicenseButton;
        private Label licenseTextLabel;
        private LinkLabel onlineHelpLink;
        private PictureBox aboutPagePictureBox;

        /// <summary>
        /// The matching click handlers below raise these events with no arguments, so the view
        /// decides nothing itself about support, feedback or licensing.
        /// </summary>
        public event Action CreateSupportTicket;
        public event Action ProvideFeedback;
        public event Action InputLicense;
        /// <summary>
        /// Returns a Task so the click handler can await the check and keep its button locked until
        /// the check completes.
        /// </summary>
        public event Func<System.Threading.Tasks.Task> CheckVersion;

        public HelpView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.checkForUpdatesButton = new Button();
            this.versionLabel = new Label();
            this.nameLabel = new Label();
            this.websiteLinkLabel = new LinkLabel();
            this.aboutPagePictureBox = new PictureBox();
            this.getFeedbackButton = new Button();
            this.createSupportTicketButton = new Button();
            this.applyLicenseButton = new Button();
            this.licenseTextLabel = new Label();
            this.onlineHelpLink = new LinkLabel();
            ((ISupportInitialize)(this.aboutPagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // checkForUpdatesButton
            // 
            this.checkForUpdatesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.checkForUpdatesButton.ImageAlign = ContentAlignment.TopCenter;
            this.checkForUpdatesButton.Location = new Point(397, 179);
            this.checkForUpdatesButton.Margin = new Padding(0);
            this.checkForUpdatesButton.Name = "checkForUpdatesButton";
            this.checkForUpdatesButton.Size = new Size(106, 21);
            this.checkForUpdatesButton.TabIndex = 17;
            this.checkForUpdatesButton.Text = "Check for Updates";
            this.checkForUpdatesButton.TextAlign = ContentAlignment.TopCenter;
            this.checkForUpdatesButton.UseVisualStyleBackColor = true;
            this.checkForUpdatesButton.Click += new EventHandler(this.checkForUpdatesButton_Click);
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.versionLabel.Location = new Point(203, 182);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(182, 14);
            this.versionLabel.TabIndex = 14;
            this.versionLabel.Text = "versionLabel";
            this.versionLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // nameLabel
            // 
            this.nameLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nameLabel.Location = new Point(182, 232);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(203, 14);
            this.nameLabel.TabIndex = 13;
            this.nameLabel.Text = "nameLabel";
            this.nameLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // websiteLinkLabel
            // 
            this.websiteLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.websiteLinkLabel.Location = new Point(318, 231);
            this.websiteLinkLabel.Name = "websiteLinkLabel";
            this.websiteLinkLabel.Size = new Size(185, 15);
            this.websiteLinkLabel.TabIndex = 12;
            this.websiteLinkLabel.TabStop = true;
            this.websiteLinkLabel.Text = "websiteLinkLabel";
            this.websiteLinkLabel.TextAlign = ContentAlignment.MiddleRight;
            this.websiteLinkLabel.VisitedLinkColor = Color.Blue;
            this.websiteLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.websiteLinkLabel_LinkClicked);
            // 
            // aboutPagePictureBox
            // 
            this.aboutPagePictureBox.Location = new Point(15, 9);
            this.aboutPagePictureBox.Name = "aboutPagePictureBox";
            this.aboutPagePictureBox.Size = new Size(65, 72);
            this.aboutPagePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.aboutPagePictureBox.TabIndex = 11;
            this.aboutPagePictureBox.TabStop = false;
            // 
            // getFeedbackButton
            // 
            this.getFeedbackButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.getFeedbackButton.Location = new Point(397, 9);
            this.getFeedbackButton.Name = "getFeedbackButton";
            this.getFeedbackButton.Size = new Size(106, 21);
            this.getFeedbackButton.TabIndex = 18;
            this.getFeedbackButton.Text = "Give Feedback";
            this.getFeedbackButton.UseVisualStyleBackColor = true;
            this.getFeedbackButton.Click += new EventHandler(this.getFeedbackButton_Click);
            // 
            // createSupportTicketButton
            // 
            this.createSupportTicketButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.createSupportTicketButton.Location = new Point(285, 9);
            this.createSupportTicketButton.Name = "createSupportTicketButton";
            this.createSupportTicketButton.Size = new Size(106, 21);
            this.createSupportTicketButton.TabIndex = 19;
            this.createSupportTicketButton.Text = "Get Support";
            this.createSupportTicketButton.UseVisualStyleBackColor = true;
            this.createSupportTicketButton.Click += new EventHandler(this.createSupportTicketButton_Click);
            // 
            // applyLicenseButton
            // 
            this.applyLicenseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.applyLicenseButton.Location = new Point(397, 207);
            this.applyLicenseButton.Name = "applyLicenseButton";
            this.applyLicenseButton.Size = new Size(106, 21);
            this.applyLicenseButton.TabIndex = 20;
            this.applyLicenseButton.Text = "sendButton";
            this.applyLicenseButton.UseVisualStyleBackColor = true;
            this.applyLicenseButton.Click += new EventHandler(this.applyLicenseButton_Click);
            // 
            // licenseTextLabel
            // 
            this.licenseTextLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.licenseTextLabel.Location = new Point(15, 209);
            this.licenseTextLabel.Name = "licenseTextLabel";
            this.licenseTextLabel.Size = new Size(370, 13);
            this.licenseTextLabel.TabIndex = 21;
            this.licenseTextLabel.Text = "label1";
            this.licenseTextLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // onlineHelpLink
            // 
            this.onlineHelpLink.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.onlineHelpLink.Location = new Point(306, 33);
            this.onlineHelpLink.Name = "onlineHelpLink";
            this.onlineHelpLink.Size = new Size(197, 13);
            this.onlineHelpLink.TabIndex = 22;
            this.onlineHelpLink.TabStop = true;
            this.onlineHelpLink.Text = "linkLabel1";
            this.onlineHelpLink.TextAlign = ContentAlignment.MiddleRight;
            this.onlineHelpLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.onlineHelpLink_LinkClicked);
            // 
            // HelpView
            // 
            this.Controls.Add(this.onlineHelpLink);
            this.Controls.Add(this.licenseTextLabel);
            this.Controls.Add(this.applyLicenseButton);
            this.Controls.Add(this.createSupportTicketButton);
            this.Controls.Add(this.getFeedbackButton);
            this.Controls.Add(this.checkForUpdatesButton);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.websiteLinkLabel);
            this.Controls.Add(this.aboutPagePictureBox);
            this.Name = "HelpView";
            this.Size = new Size(514, 256);
            ((ISupportInitialize)(this.aboutPagePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region IHelpView Members

        public void SetCopyrightText(string copyrightText)
        {
            nameLabel.Text = copyrightText;
        }

        public void SetWebsiteLink(string text)
        {
            websiteLinkLabel.Text = text;
        }

        public void SetVersionText(string text)
        {
            versionLabel.Text = text;
        }

        public void SetLicenseText(string text)
        {
            licenseTextLabel.Text = text;
        }

        public void SetLogo(Bitmap bitmap)
        {
            aboutPagePictureBox.Image = bitmap;
        }

        /// <summary>
        /// This sets only the colour: green when valid, red otherwise. The wording comes separately
        /// from SetLicenseText, so callers set text and validity with two calls.
        /// </summary>
        public void SetLicenseValidity(bool isValid)
        {
            if (isValid == true)
            {
                licenseTextLabel.ForeColor = Color.Green;
            }
            else
            {
                licenseTextLabel.ForeColor = Color.Red;
            }
        }

        public void SetInputLicenseKeyButtonText(string text)
        {
            // The license button's caption is set at run time and replaces its design-time
            // placeholder text.
            applyLicenseButton.Text = text;
        }

        #endregion


        private void createSupportTicketButton_Click(object sender, EventArgs e)
        {
            CreateSupportTicket.Invoke();
        }

        private void getFeedbackButton_Click(object sender, EventArgs e)
        {
            ProvideFeedback.Invoke();
        }

        private void applyLicenseButton_Click(object sender, EventArgs e)
        {
            InputLicense();
        }

        private async void checkForUpdatesButton_Click(object sender, EventArgs e)
        {
            var previousCaption = checkForUpdatesButton.Text;
            var checkingCaption = "Checking...";
            // The original caption was saved above so it can be put back afterwards. Disabling the
            // button while the CheckVersion task runs stops a second click from starting another
            // check.
            checkForUpdatesButton.Enabled = false;
            checkForUpdatesButton.Text = checkingCaption;
            // After the await, execution resumes on the UI thread, so the caption and enabled
            // state can be restored directly.
            await CheckVersion();
            checkForUpdatesButton.Text = previousCaption;
            checkForUpdatesButton.Enabled = true;
        }

        public void SetOnlineKBText(string text)
        {
            onlineHelpLink.Text = text;
        }

        private void onlineHelpLink_LinkClicked(object sender, EventArgs e)
        {
            OpenOnlineKB();
        }

        public event Action OpenOnlineKB;

        private void websiteLinkLabel_LinkClicked( object sender, EventArgs e )
        {
            OpenWebsiteLink();
        }

        public event Action OpenWebsiteLink;
    }
}
