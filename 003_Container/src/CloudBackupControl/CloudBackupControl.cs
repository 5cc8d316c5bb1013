/*
 * Builds a fixed, text-only tab. A group box fills the control and holds one padded label telling
 * the user to choose, as the backup destination, a folder that their cloud storage client
 * synchronises.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Container.CloudBackupControl
{
    /// <summary>
    /// The Cloud Backup tab: tells how to keep the backups in the cloud.
    /// </summary>
    public class CloudBackupControl : UserControl
    {
        public CloudBackupControl()
        {
            var groupBox = new GroupBox();
            groupBox.Text = "Backup to Cloud";
            groupBox.Dock = DockStyle.Fill;

            var label = new Label();
            label.Dock = DockStyle.Fill;
            label.Padding = new Padding(6);
            label.Text = "Keep a copy of your backups in the cloud: choose a folder that your cloud storage client "
                + "(Dropbox, OneDrive, Google Drive, ...) synchronises as the backup destination on the 'Settings' tab. "
                + "Every backup is then uploaded to your cloud storage as soon as it is made.";
            groupBox.Controls.Add(label);

            this.Controls.Add(groupBox);
            // Control is the system's standard dialog colour, so the tab matches the form around
            // it.
            this.BackColor = SystemColors.Control;
        }
    }
}
