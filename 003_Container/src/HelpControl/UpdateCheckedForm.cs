/*
 * Shows the outcome of an update check with a logo and a message, and offers a download when one
 * is available. The caller builds the form with the link, icon and logo, then calls SetWindowMode
 * and SetMessage before showing it. The mode decides which button Enter presses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Container.HelpControl
{
    /// <summary>
    /// Result dialog of "Check for Updates". In NewVersionAvailable mode the Download button opens
    /// the download link (the product page); in NoNewVersion mode only OK is shown and it closes.
    /// </summary>
    public class UpdateCheckedForm : BaseFontForm
    {
        private PictureBox logoPictureBox;
        private Label messageLabel;
        private Button downloadButton;
        private Button closeButton;
        private string downloadLink = string.Empty;
        private System.ComponentModel.IContainer components = null;

        public UpdateCheckedForm(string downloadLink, Icon icon, Bitmap logo)
        {
            InitializeComponent();
            this.downloadLink = downloadLink;
            this.Icon = icon;
            this.logoPictureBox.Image = logo;
        }

        public void SetWindowMode(UpdateCheckViewWindowMode mode)
        {
            // Any mode other than NewVersionAvailable takes the else branch: Download is hidden
            // and Enter presses OK. In NewVersionAvailable mode, Enter presses Download instead.
            if (mode == UpdateCheckViewWindowMode.NewVersionAvailable)
            {
                this.downloadButton.Visible = true;
                this.closeButton.Text = "Cancel";
                this.AcceptButton = this.downloadButton;
            }
            else
            {
                this.downloadButton.Visible = false;
                this.closeButton.Text = "OK";
                this.AcceptButton = this.closeButton;
            }
        }

        public void SetMessage(string text)
        {
            this.messageLabel.Text = text;
        }

        private void downloadButton_Click(object sender, EventArgs e)
        {
            Utils.WebLinksOpener.OpenLink(downloadLink);
            // OK or Cancel lets a caller that used ShowDialog tell whether the link was opened.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // Esc also lands here, since closeButton is the form's CancelButton, so it gives
            // Cancel in both modes.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.logoPictureBox = new PictureBox();
            this.messageLabel = new Label();
            this.downloadButton = new Button();
            this.closeButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            this.logoPictureBox.Location = new Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(64, 64);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabIndex = 0;
            this.logoPictureBox.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new Point(88, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(340, 64);
            this.messageLabel.TabIndex = 1;
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new Point(272, 88);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new Size(75, 23);
            this.downloadButton.TabIndex = 2;
            this.downloadButton.Text = "Download";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new EventHandler(this.downloadButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Location = new Point(353, 88);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 3;
            this.closeButton.Text = "OK";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // 
            // UpdateCheckedForm
            // 
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(440, 123);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.downloadButton);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.logoPictureBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateCheckedForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Check for Updates";
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
