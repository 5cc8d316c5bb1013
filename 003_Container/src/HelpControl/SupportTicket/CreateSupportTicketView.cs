/*
 * Collects a subject, details, a name and an email for a support ticket, and hands them out when
 * asked. A subscriber to Send reads the fields through the getters. It then calls
 * StartSendingState while a send runs and StopSendingState after it, and finishes with SuccessSend
 * or one of the message boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Container.HelpControl.SupportTicket
{
    /// <summary>
    /// Support ticket dialog form; the presenter drives validation, sending and the result through
    /// ICreateSupportTicketView, as with SendFeedbackView.
    /// </summary>
    public class CreateSupportTicketView : BaseFontForm, ICreateSupportTicketView
    {
        private Label subjectLabel;
        private TextBox subjectTextBox;
        private Label detailsLabel;
        private TextBox detailsTextBox;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label emailLabel;
        private TextBox emailTextBox;
        private Label resultLabel;
        private Button sendButton;
        /// <summary>
        /// Holds the button caption from before sending, so StopSendingState can put it back; it
        /// stays empty until StartSendingState has run.
        /// </summary>
        string sendButtonText = String.Empty;

        public event Action Send;

        public CreateSupportTicketView()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            this.subjectLabel = new Label();
            this.subjectTextBox = new TextBox();
            this.detailsLabel = new Label();
            this.detailsTextBox = new TextBox();
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.emailLabel = new Label();
            this.emailTextBox = new TextBox();
            this.resultLabel = new Label();
            this.sendButton = new Button();
            this.SuspendLayout();
            // 
            // subjectLabel
            // 
            this.subjectLabel.AutoSize = true;
            this.subjectLabel.Location = new Point(12, 15);
            this.subjectLabel.Name = "subjectLabel";
            this.subjectLabel.Text = "Subject:";
            // 
            // subjectTextBox
            // 
            this.subjectTextBox.Location = new Point(12, 33);
            this.subjectTextBox.Name = "subjectTextBox";
            this.subjectTextBox.Size = new Size(472, 20);
            this.subjectTextBox.TabIndex = 0;
            // 
            // detailsLabel
            // 
            this.detailsLabel.AutoSize = true;
            this.detailsLabel.Location = new Point(12, 62);
            this.detailsLabel.Name = "detailsLabel";
            this.detailsLabel.Text = "Details:";
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Location = new Point(12, 80);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.ScrollBars = ScrollBars.Vertical;
            this.detailsTextBox.Size = new Size(472, 300);
            this.detailsTextBox.TabIndex = 1;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new Point(12, 392);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = "Your name:";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new Point(12, 410);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new Size(230, 20);
            this.nameTextBox.TabIndex = 2;
            // 
            // emailLabel
            // 
            this.emailLabel.AutoSize = true;
            this.emailLabel.Location = new Point(254, 392);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Text = "Your email:";
            // 
            // emailTextBox
            // 
            this.emailTextBox.Location = new Point(254, 410);
            this.emailTextBox.Name = "emailTextBox";
            this.emailTextBox.Size = new Size(230, 20);
            this.emailTextBox.TabIndex = 3;
            // 
            // resultLabel
            // 
            this.resultLabel.Location = new Point(12, 15);
            this.resultLabel.Name = "resultLabel";
            this.resultLabel.Size = new Size(472, 60);
            this.resultLabel.Visible = false;
            // 
            // sendButton
            // 
            this.sendButton.Location = new Point(211, 445);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new Size(75, 23);
            this.sendButton.TabIndex = 4;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new EventHandler(this.sendButtonClick);
            // 
            // CreateSupportTicketView
            // 
            this.ClientSize = new Size(496, 480);
            this.Controls.Add(this.resultLabel);
            this.Controls.Add(this.subjectLabel);
            this.Controls.Add(this.subjectTextBox);
            this.Controls.Add(this.detailsLabel);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.emailTextBox);
            this.Controls.Add(this.sendButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateSupportTicketView";
            this.ShowInTaskbar = false;
            this.Text = "Get Support";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void sendButtonClick(object sender, EventArgs e)
        {
            // Send is raised both before and after a successful send, since the button is only
            // relabelled OK; telling the two apart is left to the subscriber.
            Send();
        }

        public string GetSubject()
        {
            return subjectTextBox.Text;
        }

        public string GetDetails()
        {
            return detailsTextBox.Text;
        }

        public string GetName()
        {
            return nameTextBox.Text;
        }

        public string GetEmail()
        {
            return emailTextBox.Text;
        }

        public void SetHeaderIcon(Icon icon)
        {
            this.Icon = icon;
        }

        public void ShowView()
        {
            // ShowDialog blocks until the form closes, so ShowView returns only after CloseView
            // runs or the user closes the window.
            ShowDialog();
        }

        public void CloseView()
        {
            this.Close();
        }

        /// <summary>
        /// Hides the input fields, shows the message and relabels the button, so the same button
        /// now closes the dialog.
        /// </summary>
        public void SuccessSend(string message)
        {
            // The loop also hides resultLabel, which sits at the same spot as subjectLabel; the
            // next lines show it again with the message.
            foreach (Control control in this.Controls)
            {
                if (control != sendButton)
                {
                    control.Visible = false;
                }
            }
            this.resultLabel.Text = message;
            this.resultLabel.Visible = true;
            this.sendButton.Text = "OK";
        }

        public void ShowFailureSend(string headerText,
                                    string textBeforeLink,
                                    string onlineLink,
                                    string textAfterLink,
                                    string formCaption)
        {
            MessageBox2.ShowWithLink(headerText, textBeforeLink, onlineLink, textAfterLink, formCaption);
        }

        public void ShowValidationError(string headerText, string validationMessage, string validationCaption)
        {
            MessageBox2.ShowMessage(headerText, validationMessage, validationCaption);
        }

        public void StartSendingState()
        {
            // The fields become read-only rather than disabled, so their text stays readable while
            // a send is running.
            subjectTextBox.ReadOnly = true;
            detailsTextBox.ReadOnly = true;
            nameTextBox.ReadOnly = true;
            emailTextBox.ReadOnly = true;
            sendButton.Enabled = false;
            sendButtonText = sendButton.Text;
            sendButton.Text = "Sending...";
        }

        public void StopSendingState()
        {
            subjectTextBox.ReadOnly = false;
            detailsTextBox.ReadOnly = false;
            nameTextBox.ReadOnly = false;
            emailTextBox.ReadOnly = false;
            sendButton.Enabled = true;
            sendButton.Text = sendButtonText;
        }
    }
}
