/*
 * Shows a small modal dialog with a bold header and a message in a LinkLabel that may carry one
 * clickable web link. The message is built by appending text pieces in order, and SetLink marks
 * the piece it adds as the link area at the point where it is appended. The two static helpers
 * create the box, fill it, show it modally and dispose it once it is closed.
 */
namespace Container
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JoeBlogs;
    using Utils;
    using Utils = global::Utils;

    public class MessageBox2 : BaseFontForm
    {
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.LinkLabel messageLabel;
        private System.Windows.Forms.Label headerLabel;
        /// <summary>
        /// Holds only the most recent link; a second SetLink call replaces the URL that a click
        /// opens.
        /// </summary>
        private string link = string.Empty;
        private System.ComponentModel.IContainer components = null;

        public MessageBox2()
        {
            InitializeComponent();

            // An empty link area means no part of the message is clickable until SetLink marks
            // one.
            this.messageLabel.LinkArea = new LinkArea(0, 0);
        }

        /// <summary>
        /// A box with a header and a message, as the dialogs show a validation error.
        /// </summary>
        public static void ShowMessage(string headerText, string message, string caption)
        {
            // ShowDialog blocks until the box is closed, and the using block then disposes it.
            using (MessageBox2 mb = new MessageBox2())
            {
                mb.SetHeader(headerText);
                mb.AddText(message);
                mb.Text = caption;
                mb.ShowDialog();
            }
        }

        /// <summary>
        /// A box whose message holds a web link between two texts, as the dialogs show a failed
        /// send.
        /// </summary>
        public static void ShowWithLink(string headerText, string textBeforeLink, string onlineLink, string textAfterLink, string caption)
        {
            using (MessageBox2 mb = new MessageBox2())
            {
                mb.SetHeader(headerText);
                mb.Text = caption;
                // The order matters: text before the link must be appended first, because SetLink
                // starts the link area at the current text length.
                mb.AddText(textBeforeLink);
                mb.SetLink(onlineLink);
                mb.AddText(textAfterLink);
                mb.ShowDialog();
            }
        }

        public void SetHeader(string text)
        {
            this.headerLabel.Text = text;
        }

        public void AddText(string text)
        {
            // Pieces are joined with no separator, so callers supply any spaces themselves.
            this.messageLabel.Text += text;
        }

        public void SetLink(string link)
        {
            // For example, with "See " already present (length 4) and a 10-character link, the
            // link area becomes characters 4 to 13, and text appended afterwards falls outside it.
            this.messageLabel.LinkArea = new LinkArea(this.messageLabel.Text.Length, link.Length);
            this.messageLabel.Text += link;
            this.link = link;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void messageLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the stored link; LinkClicked is raised only for the marked link area.
            Utils.WebLinksOpener.OpenLink(this.link);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.messageLabel = new System.Windows.Forms.LinkLabel();
            this.headerLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(153, 114);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new System.Drawing.Point(22, 40);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(345, 60);
            this.messageLabel.TabIndex = 1;
            this.messageLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.messageLabel_LinkClicked);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headerLabel.Location = new System.Drawing.Point(21, 17);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(41, 13);
            this.headerLabel.TabIndex = 2;
            this.headerLabel.Text = "label1";
            // 
            // MessageBox2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(379, 149);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageBox2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Information";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
