/*
 * A WinForms user control that shows backup status, times and sizes in two group boxes, and raises
 * RunNowRequired when its button is clicked. Every setter marshals onto the UI thread with Invoke,
 * which blocks the caller until the control is updated. This lets presenters call the setters from
 * background threads. InitializeComponent builds the layout in code and is called once from the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Container.StatusControl
{
    public class StatusView : UserControl, IStatusView
    {
        #region Controls

        System.Windows.Forms.Label lastBackupTextLabel;
        System.Windows.Forms.Label nextBackupTextLabel;
        System.Windows.Forms.Label statusTextLabel;
        System.Windows.Forms.Label statusLabel;
        System.Windows.Forms.Label nextBackupLabel;
        System.Windows.Forms.Label lastBackupLabel;
        System.Windows.Forms.Label completedTextLabel;
        System.Windows.Forms.Label totalCompletedLabel;
        System.Windows.Forms.GroupBox detailsGroupBox;
        System.Windows.Forms.Label lastRunBackedLabel;
        System.Windows.Forms.Label freeSpaceOnDiskLabel;
        System.Windows.Forms.Button runNowButton;
        System.Windows.Forms.GroupBox backupGroupBox;

        #endregion

        #region Construction

        public StatusView()
        {
            InitializeComponent();            
        }

        #endregion

        #region IStatusView

        public event Action RunNowRequired;

        /// <summary>
        /// Method is called from a different thread so needs invoking
        /// </summary>
        public void SetSystemStatusText(SystemStatusText systemStatus)
        {
            this.Invoke(new Action(() =>
            {
                // OK shows green and Error red. Any other value throws inside the Invoke delegate,
                // and the exception comes back to the thread that called the setter.
                if (systemStatus.Type == SystemStatusText.SystemStatusType.OK)
                {
                    statusLabel.ForeColor = System.Drawing.Color.Green;
                }
                else if (systemStatus.Type == SystemStatusText.SystemStatusType.Error)
                {
                    statusLabel.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    throw new InvalidOperationException(string.Format("StatusView.SetSystemStatusText: unknown systemStatus: {0}", systemStatus));
                }

                statusLabel.Text = systemStatus.Text;
            }));
        }

        public void SetNextBackupText(string nextBackupText)
        {
            this.Invoke(new Action(() =>
            {
                nextBackupLabel.Text = nextBackupText;
            }));
        }

        public void SetLastBackupText(string lastBackupText)
        {
            this.Invoke(new Action(() =>
            {
                lastBackupLabel.Text = lastBackupText;
            }));
        }

        public void SetCompletedSizeTotal(string sizeText)
        {
            this.Invoke(new Action(() =>
            {
                totalCompletedLabel.Text = sizeText;
            }));
        }

        public void SetBackedOnTheLastRunSize(string sizeText)
        {
            this.Invoke(new Action(() =>
            {
                lastRunBackedLabel.Text = sizeText;
            }));
        }

        public void SetFreeOnDiskSize(string sizeText)
        {
            this.Invoke(new Action(() =>
            {
                freeSpaceOnDiskLabel.Text = sizeText;
            }));
        }

        #endregion
       
        /// <summary>
        /// The sizes fit together: the backup box sits at the top and is 133 high, and the details
        /// box starts at 132 and is 100 high, giving the control's total of 232. Only the details
        /// box is anchored to the bottom, so it alone grows when the control is made taller.
        /// </summary>
        void InitializeComponent()
        {
            this.backupGroupBox = new System.Windows.Forms.GroupBox();
            this.runNowButton = new System.Windows.Forms.Button();
            this.totalCompletedLabel = new System.Windows.Forms.Label();
            this.completedTextLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.nextBackupLabel = new System.Windows.Forms.Label();
            this.lastBackupLabel = new System.Windows.Forms.Label();
            this.statusTextLabel = new System.Windows.Forms.Label();
            this.nextBackupTextLabel = new System.Windows.Forms.Label();
            this.lastBackupTextLabel = new System.Windows.Forms.Label();
            this.detailsGroupBox = new System.Windows.Forms.GroupBox();
            this.freeSpaceOnDiskLabel = new System.Windows.Forms.Label();
            this.lastRunBackedLabel = new System.Windows.Forms.Label();
            this.backupGroupBox.SuspendLayout();
            this.detailsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // backupGroupBox
            // 
            this.backupGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.backupGroupBox.Controls.Add(this.runNowButton);
            this.backupGroupBox.Controls.Add(this.totalCompletedLabel);
            this.backupGroupBox.Controls.Add(this.completedTextLabel);
            this.backupGroupBox.Controls.Add(this.statusLabel);
            this.backupGroupBox.Controls.Add(this.nextBackupLabel);
            this.backupGroupBox.Controls.Add(this.lastBackupLabel);
            this.backupGroupBox.Controls.Add(this.statusTextLabel);
            this.backupGroupBox.Controls.Add(this.nextBackupTextLabel);
            this.backupGroupBox.Controls.Add(this.lastBackupTextLabel);
            this.backupGroupBox.Location = new System.Drawing.Point(0, 0);
            this.backupGroupBox.Name = "backupGroupBox";
            this.backupGroupBox.Size = new System.Drawing.Size(432, 133);
            this.backupGroupBox.TabIndex = 0;
            this.backupGroupBox.TabStop = false;
            this.backupGroupBox.Text = "Backup";
            // 
            // runNowButton
            // 
            this.runNowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.runNowButton.Location = new System.Drawing.Point(351, 21);
            this.runNowButton.Name = "runNowButton";
            this.runNowButton.Size = new System.Drawing.Size(75, 23);
            this.runNowButton.TabIndex = 8;
            this.runNowButton.Text = "Run Now";
            this.runNowButton.UseVisualStyleBackColor = true;
            this.runNowButton.Click += new System.EventHandler(this.runNowButton_Click);
            // 
            // totalCompletedLabel
            // 
            this.totalCompletedLabel.AutoSize = true;
            this.totalCompletedLabel.Location = new System.Drawing.Point(93, 52);
            this.totalCompletedLabel.Name = "totalCompletedLabel";
            this.totalCompletedLabel.Size = new System.Drawing.Size(10, 13);
            this.totalCompletedLabel.TabIndex = 7;
            this.totalCompletedLabel.Text = "-";
            // 
            // completedTextLabel
            // 
            this.completedTextLabel.AutoSize = true;
            this.completedTextLabel.Location = new System.Drawing.Point(15, 52);
            this.completedTextLabel.Name = "completedTextLabel";
            this.completedTextLabel.Size = new System.Drawing.Size(60, 13);
            this.completedTextLabel.TabIndex = 6;
            this.completedTextLabel.Text = "Completed:";
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(93, 26);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(10, 13);
            this.statusLabel.TabIndex = 5;
            this.statusLabel.Text = "-";
            // 
            // nextBackupLabel
            // 
            this.nextBackupLabel.AutoSize = true;
            this.nextBackupLabel.Location = new System.Drawing.Point(93, 104);
            this.nextBackupLabel.Name = "nextBackupLabel";
            this.nextBackupLabel.Size = new System.Drawing.Size(10, 13);
            this.nextBackupLabel.TabIndex = 4;
            this.nextBackupLabel.Text = "-";
            // 
            // lastBackupLabel
            // 
            this.lastBackupLabel.AutoSize = true;
            this.lastBackupLabel.Location = new System.Drawing.Point(93, 78);
            this.lastBackupLabel.Name = "lastBackupLabel";
            this.lastBackupLabel.Size = new System.Drawing.Size(10, 13);
            this.lastBackupLabel.TabIndex = 3;
            this.lastBackupLabel.Text = "-";
            // 
            // statusTextLabel
            // 
            this.statusTextLabel.AutoSize = true;
            this.statusTextLabel.Location = new System.Drawing.Point(15, 26);
            this.statusTextLabel.Name = "statusTextLabel";
            this.statusTextLabel.Size = new System.Drawing.Size(40, 13);
            this.statusTextLabel.TabIndex = 2;
            this.statusTextLabel.Text = "Status:";
            // 
            // nextBackupTextLabel
            // 
            this.nextBackupTextLabel.AutoSize = true;
            this.nextBackupTextLabel.Location = new System.Drawing.Point(15, 104);
            this.nextBackupTextLabel.Name = "nextBackupTextLabel";
            this.nextBackupTextLabel.Size = new System.Drawing.Size(71, 13);
            this.nextBackupTextLabel.TabIndex = 1;
            this.nextBackupTextLabel.Text = "Next backup:";
            // 
            // lastBackupTextLabel
            // 
            this.lastBackupTextLabel.AutoSize = true;
            this.lastBackupTextLabel.Location = new System.Drawing.Point(15, 78);
            this.lastBackupTextLabel.Name = "lastBackupTextLabel";
            this.lastBackupTextLabel.Size = new System.Drawing.Size(69, 13);
            this.lastBackupTextLabel.TabIndex = 0;
            this.lastBackupTextLabel.Text = "Last backup:";
            // 
            // detailsGroupBox
            // 
            this.detailsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.detailsGroupBox.Controls.Add(this.freeSpaceOnDiskLabel);
            this.detailsGroupBox.Controls.Add(this.lastRunBackedLabel);
            this.detailsGroupBox.Location = new System.Drawing.Point(0, 132);
            this.detailsGroupBox.Name = "detailsGroupBox";
            this.detailsGroupBox.Size = new System.Drawing.Size(432, 100);
            this.detailsGroupBox.TabIndex = 1;
            this.detailsGroupBox.TabStop = false;
            this.detailsGroupBox.Text = "Details";
            // 
            // freeSpaceOnDiskLabel
            // 
            this.freeSpaceOnDiskLabel.AutoSize = true;
            this.freeSpaceOnDiskLabel.Location = new System.Drawing.Point(15, 48);
            this.freeSpaceOnDiskLabel.Name = "freeSpaceOnDiskLabel";
            this.freeSpaceOnDiskLabel.Size = new System.Drawing.Size(10, 13);
            this.freeSpaceOnDiskLabel.TabIndex = 1;
            this.freeSpaceOnDiskLabel.Text = "-";
            // 
            // lastRunBackedLabel
            // 
            this.lastRunBackedLabel.AutoSize = true;
            this.lastRunBackedLabel.Location = new System.Drawing.Point(15, 25);
            this.lastRunBackedLabel.Name = "lastRunBackedLabel";
            this.lastRunBackedLabel.Size = new System.Drawing.Size(10, 13);
            this.lastRunBackedLabel.TabIndex = 0;
            this.lastRunBackedLabel.Text = "-";
            // 
            // StatusView
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.detailsGroupBox);
            this.Controls.Add(this.backupGroupBox);
            this.Name = "StatusView";
            this.Size = new System.Drawing.Size(432, 232);
            this.backupGroupBox.ResumeLayout(false);
            this.backupGroupBox.PerformLayout();
            this.detailsGroupBox.ResumeLayout(false);
            this.detailsGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        void runNowButton_Click(object sender, EventArgs e)
        {
            // Raises the event on the UI thread. The presenter's handler then disables the button
            // before awaiting the run.
            RunNowRequired();
        }

        #region Interface Methods

        /// <summary>
        /// Like the text setters this uses Invoke, since model events call it from other threads.
        /// </summary>
        public void SetButtonEnabled(bool enabled)
        {            
            this.Invoke(new Action(() =>
            {
                runNowButton.Enabled = enabled;
            }));
        }

        #endregion
    }
}
