/*
 * A modal dialog for typing a license key. Pressing OK copies the text box into a stored key and
 * raises KeyInserted. The subscriber reads that key through the interface and decides whether to
 * close the dialog; the dialog never checks the key itself. Cancel closes it with a Cancel result,
 * and the buy link opens the address passed to the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Container.HelpControl.InputLicense
{
    public class InputLicenseView : Form, IInputLicenseView
	{
        private TextBox licenseKeyTextBox;
        private Label label1;
        private Button okButton;
        private LinkLabel buyLinkLabel;
        private Button cancelButton;

        private string buyLink = string.Empty;
        private string key = string.Empty;

        private System.ComponentModel.IContainer components = null;

		public InputLicenseView(string buyLink)
		{
			InitializeComponent();
            this.buyLink = buyLink;
		}

        private void okButton_Click( object sender, EventArgs e )
        {
            // The key is captured before the event is raised, so the handler reads exactly what
            // was typed at the moment of the click.
            key = licenseKeyTextBox.Text;
            KeyInserted();
        }

        private void buyLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            Utils.WebLinksOpener.OpenLink(buyLink);
        }

        private void cancelButton_Click( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region IInputLicenseView Members

        public event Action KeyInserted;

        /// <summary>
        /// Implemented explicitly, so the key can be read only through an IInputLicenseView
        /// reference.
        /// </summary>
        string IInputLicenseView.Key
        {
            get { return key; }
        }

        public void CloseView()
        {
            this.Close();
        }

        public void ShowError(string message)
        {
            MessageBox.Show(message);
        }

        public void ShowView()
        {
            // ShowDialog blocks until the form closes, either through Cancel or through CloseView
            // called by the presenter.
            this.ShowDialog();
        }
        #endregion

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
            this.licenseKeyTextBox = new TextBox();
            this.label1 = new Label();
            this.okButton = new Button();
            this.buyLinkLabel = new LinkLabel();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // licenseKeyTextBox
            // 
            this.licenseKeyTextBox.Location = new Point(12, 33);
            this.licenseKeyTextBox.Name = "licenseKeyTextBox";
            this.licenseKeyTextBox.Size = new Size(427, 20);
            this.licenseKeyTextBox.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(88, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Your license key:";
            // 
            // okButton
            // 
            this.okButton.Location = new Point(283, 102);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // buyLinkLabel
            // 
            this.buyLinkLabel.AutoSize = true;
            this.buyLinkLabel.Location = new Point(12, 66);
            this.buyLinkLabel.Name = "buyLinkLabel";
            this.buyLinkLabel.Size = new Size(81, 13);
            this.buyLinkLabel.TabIndex = 3;
            this.buyLinkLabel.TabStop = true;
            this.buyLinkLabel.Text = "Buy license key";
            this.buyLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.buyLinkLabel_LinkClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new Point(364, 102);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // InputLicenseView
            // 
            this.ClientSize = new Size(451, 137);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.buyLinkLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.licenseKeyTextBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputLicenseView";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Enter License Key";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
