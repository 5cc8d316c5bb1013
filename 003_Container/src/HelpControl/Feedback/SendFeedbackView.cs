/*
 * Implements the feedback dialog as a fixed-size modal Windows Forms form with a prompt label, a
 * multiline text box and one button whose click raises Send. The presenter sets its captions,
 * reads the text and switches the form between editing, sending and sent states. ShowView blocks
 * until the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Container.HelpControl.Feedback
{
    public class SendFeedbackView : BaseFontForm, ISendFeedbackView
    {
        private TextBox detailsTextBox;
        private System.Windows.Forms.Label feedbackTextLabel;
        private System.Windows.Forms.Button sendButton;
        /// <summary>
        /// Holds the button caption captured by StartSendingState so that StopSendingState can put
        /// it back. It stays empty until a send starts.
        /// </summary>
        string sendButtonText = String.Empty;

        public event Action Send;

        public SendFeedbackView()
        {
            InitializeComponent();
        }

        void InitializeComponent()
        {
            this.sendButton = new System.Windows.Forms.Button();
            this.detailsTextBox = new System.Windows.Forms.TextBox();
            this.feedbackTextLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // sendButton
            // 
            this.sendButton.Location = new System.Drawing.Point(211, 515);
            this.sendButton.Name = "sendButton";
            this.sendButton.Size = new System.Drawing.Size(75, 23);
            this.sendButton.TabIndex = 1;
            this.sendButton.Text = "Send";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new System.EventHandler(this.sendButtonClick);
            // 
            // detailsTextBox
            // 
            this.detailsTextBox.Location = new System.Drawing.Point(12, 34);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.Size = new System.Drawing.Size(472, 472);
            this.detailsTextBox.TabIndex = 0;
            // 
            // feedbackTextLabel
            // 
            this.feedbackTextLabel.AutoSize = true;
            this.feedbackTextLabel.Location = new System.Drawing.Point(12, 18);
            this.feedbackTextLabel.Name = "feedbackTextLabel";
            this.feedbackTextLabel.Size = new System.Drawing.Size(35, 13);
            this.feedbackTextLabel.TabIndex = 2;
            this.feedbackTextLabel.Text = "label1";
            // 
            // SendFeedbackView
            // 
            this.ClientSize = new System.Drawing.Size(496, 550);
            this.Controls.Add(this.feedbackTextLabel);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.sendButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendFeedbackView";
            this.ShowInTaskbar = false;
            this.Text = "";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void sendButtonClick(object sender, EventArgs e)
        {
            Send();
        }

        public string GetDetails()
        {
            return detailsTextBox.Text;
        }

        public void ShowValidationError(string headerText, string validationMessage, string validationCaption)
        {
            MessageBox2.ShowMessage(headerText, validationMessage, validationCaption);
        }

        public void ShowView()
        {
            ShowDialog();
        }

        public void CloseView()
        {
            this.Close();
        }

        public void SetFormHeaderText(string text)
        {
            this.Text = text;
        }

        public void SetFeedbackLabelText(string text)
        {
            this.feedbackTextLabel.Text = text;
        }

        public void SetHeaderIcon(Icon icon)
        {
            this.Icon = icon;
        }

        public void SuccessSend(string message)
        {
            this.feedbackTextLabel.Text = message;
            // Hiding the text box and relabelling the button turns the form into a confirmation
            // screen, and the presenter treats the next button press as close.
            this.detailsTextBox.Visible = false;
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

        public void StartSendingState()
        {
            detailsTextBox.ReadOnly = true;
            sendButton.Enabled = false;
            // The caption is saved before it is replaced, so StopSendingState restores whatever
            // text the button had rather than a fixed Send.
            sendButtonText = sendButton.Text;
            sendButton.Text = "Sending...";
        }

        public void StopSendingState()
        {
            detailsTextBox.ReadOnly = false;
            sendButton.Enabled = true;
            sendButton.Text = sendButtonText;
        }
    }
}
