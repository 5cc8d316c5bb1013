/*
 * Plain holder of public fields grouping the backup controller, command-line arguments, UI
 * strings, links, application identifiers, and an optional custom settings control with layout
 * sizes. Fields stay null or zero until assigned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Container
{
	public class SystemInfo
	{
		public BackupControllerBase BackupController;
		public string[] Args;
		public string BalloonTitle;
		public string BalloonStillRunningText;
		public string AboutWebsiteCaption;
		public string UpdateVersionLink;
		public string AboutWebsiteLink;
		public string MainFormText;
		public string CopyrightText;
		public string LicenseExpiredActionMessage;
		public string BuyLink;
		public string ContactSupportLink;
		public string GiveFeedbackLink;
		public string DeployUrl;
		public string AppId;
		public int AppCode;
		public UserControl CustomSettingsControl;
		public string OnlineKBLink;
		public string BackupToCloudLink;
		public string CustomBackupSettingsGroupBoxName;
		public Size CustomMainFormSize;
		public int CustomSplitterDistance;
	}
}
