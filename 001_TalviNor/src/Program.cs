using System;
using System.Windows.Forms;
using System.Drawing;
using Container;

namespace TalviNor
{
	static class Program
	{		
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				ProgramRunner container = new ProgramRunner();

				TalviNorConfigProvider config = TalviNorConfigProvider.Instance;
				
				//setting app code. Used with stats.
				int appCode = 0;

				// path to javascript for online updates
				string deployUrl = @"https://www.vendor.example/deploy/app";
				string BACKUPTOCLOUDURL = @"https://www.vendor.example/0802";

				// GUID
				string GUID = "00000000-0000-0000-0000-000000000000";
				// app name
				string APPNAME = "TalviNor";
				// url to the product web page
				string PRODUCTURL = @"https://www.vendor.example/products/app/";
				// url to the page where a customer may buy a product
				string BUYNOWURL = @"https://www.vendor.example/6c37";
				string CONTACTSUPPORTURL = @"https://www.vendor.example/44ae";
				string PROVIDEFEEDBACKURL = @"https://www.vendor.example/88e2";
				string KNOWLEDGEBASEURL = @"https://www.vendor.example/d4ef";

				// The settings view, model, presenter and backup controller are built only when
				// the container asks for init info, after Run starts.
				container.InitInfoRequired += (object o, InitInfoEventArgs e) => 
				{
					EvernoteBackupSettings.EvernoteBackupSettingsView evernoteBackupSettingsView = new EvernoteBackupSettings.EvernoteBackupSettingsView();
					// Forces the control's handle to exist before the presenter populates it.
					evernoteBackupSettingsView.CreateControl();

					EvernoteBackupSettings.EvernoteBackupSettingsModel evernoteBackupSettingsModel = new EvernoteBackupSettings.EvernoteBackupSettingsModel();

					CustomBackupExceptionDetector detector = new CustomBackupExceptionDetector();
					BackupController backupController = new BackupController(detector);
					backupController.SetEvernoteBackupSettingsModel(evernoteBackupSettingsModel);

					EvernoteBackupSettings.EvernoteBackupSettingsPresenter evernoteBackupSettingsPresenter = new EvernoteBackupSettings.EvernoteBackupSettingsPresenter(evernoteBackupSettingsModel, evernoteBackupSettingsView);
					
					e.Info.BackupController = backupController;
					e.Info.Args = args;

					e.Info.BalloonTitle = APPNAME;
					e.Info.BalloonStillRunningText = APPNAME + " is still running!";

					// about form website label
					e.Info.AboutWebsiteCaption = "www.vendor.example";

					// used to check updates
					e.Info.UpdateVersionLink = PRODUCTURL;

					// about form website link
					e.Info.AboutWebsiteLink = "www.vendor.example";

					// text in the main form caption
					e.Info.MainFormText = APPNAME;
                   
					// text in the copyright link in the about form
					e.Info.CopyrightText = APPNAME + " © Obladex";

					e.Info.LicenseExpiredActionMessage = "Backup is not performed";

					// url to buy a product
					e.Info.BuyLink = BUYNOWURL;
					// url to send email to support
					e.Info.ContactSupportLink = CONTACTSUPPORTURL;

					e.Info.GiveFeedbackLink = PROVIDEFEEDBACKURL;

					// url/path in the setSettings javascript function
					e.Info.DeployUrl = deployUrl;

					// Application ID
					e.Info.AppId = GUID;

					// Stats code; zero is passed as set above.
					e.Info.AppCode = appCode;

					e.Info.OnlineKBLink = KNOWLEDGEBASEURL;

					e.Info.CustomSettingsControl = evernoteBackupSettingsView;
					e.Info.CustomBackupSettingsGroupBoxName = "Evernote";

					// Fixed main form size in pixels, width 484 and height 310.
					e.Info.CustomMainFormSize = new Size(484, 310);

					e.Info.BackupToCloudLink = BACKUPTOCLOUDURL;
				};

				container.Run();
			}
			catch (Exception ex)
			{
				Utils.Logger.Error("Main exception: {0}", ex.Message);
				Utils.Logger.Error("Main exception: {0}", ex.StackTrace);
				Utils.Logger.Error("Main exception: {0}", ex.ToString());
			}
		}
	}
}
