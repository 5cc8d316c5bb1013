/*
 * Starts the application. Main creates the program runner, makes this program's configuration
 * provider the shared one, and registers a handler that supplies the backup controller, the
 * settings control, and all texts and links. It then hands control to the runner. Any exception
 * that escapes setup or Run is logged and not rethrown, so the process ends normally.
 */
using System.Diagnostics.CodeAnalysis;

namespace NorleRel
{
    #region

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Container;

    using WordpressBackupSettings;

    using Utils;
    #endregion

    /// <summary>
    /// Program class, that implements template methods
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// The main.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        static void Main(string[] args)
        {
            try
            {
                ProgramRunner program = new ProgramRunner();

                // The first read of Instance stores a NorleRelConfigProvider in the shared base
                // field if that field is still empty. Every later read casts the field to this
                // type.
                NorleRelConfigProvider config = NorleRelConfigProvider.Instance;

                int appCode = 6;
                string deployUrl = "https://www.vendor.example/deploy/app";
                string BACKUPTOCLOUDURL = "https://www.vendor.example/0802";
                string GUID = "YOUR-APP-ID";
                string APPNAME = "NorleRel";
                string PRODUCTURL = "https://www.vendor.example/products/app/";
                string BUYNOWURL = "https://www.vendor.example/127a";
                string CONTACTSUPPORTURL = "https://www.vendor.example/4601";
                string PROVIDEFEEDBACKURL = "https://www.vendor.example/2614";
                string KNOWLEDGEBASEURL = "https://www.vendor.example/d4ef";

                // The handler runs when the runner raises InitInfoRequired and captures args and
                // the local values above. The controller gets CustomBackupExceptionDetector, so
                // missing settings and SSH login failures reach the user as readable messages.
                program.InitInfoRequired += (o, e) =>
                    {
                        // Controller for backup
                        BackupController controller = new BackupController(new CustomBackupExceptionDetector());

                        // Settings control: view and "presenter"
                        WPSettingsDisplayView customSettingsControl = new WPSettingsDisplayView();
                        // CreateControl forces the settings control and its children to be created
                        // before the control is handed to the runner.
                        customSettingsControl.CreateControl();

                        WPSettingsModel customSettingsControlModel = new WPSettingsModel();
                        // The presenter ties the model to the view; this method keeps no reference
                        // to it and passes only the view on.
                        WPSettingsPresenter customSettingsControlPresenter =
                            new WPSettingsPresenter(customSettingsControlModel, customSettingsControl);

                        e.Info.BackupController = controller;
                        e.Info.Args = args;
                        e.Info.BalloonTitle = APPNAME;
                        e.Info.BalloonStillRunningText = APPNAME + " is still running!";
                        e.Info.AboutWebsiteCaption = "www.vendor.example";
                        e.Info.UpdateVersionLink = PRODUCTURL;
                        e.Info.AboutWebsiteLink = "www.vendor.example";
                        e.Info.MainFormText = APPNAME;
                        e.Info.CopyrightText = APPNAME + " © Obladex";
                        e.Info.LicenseExpiredActionMessage = "Backup is not performed";
                        e.Info.BuyLink = BUYNOWURL;
                        e.Info.ContactSupportLink = CONTACTSUPPORTURL;
                        e.Info.GiveFeedbackLink = PROVIDEFEEDBACKURL;
                        e.Info.DeployUrl = deployUrl;
                        e.Info.AppId = GUID;
                        e.Info.AppCode = appCode;
                        e.Info.OnlineKBLink = KNOWLEDGEBASEURL;
                    e.Info.BackupToCloudLink = BACKUPTOCLOUDURL;
                        e.Info.CustomSettingsControl = customSettingsControl;
                        e.Info.CustomBackupSettingsGroupBoxName = "Wordpress";
                        e.Info.CustomMainFormSize = new Size(482, 360);
                        e.Info.CustomSplitterDistance = 135;
                    };

                // Run blocks until the application ends; the handler above runs when the runner
                // asks for its setup.
                program.Run();
            }
            catch (Exception ex)
            {
                // Message, stack trace and full text are each logged on their own line.
                Logger.Error("Main exception: {0}", ex.Message);
                Logger.Error("Main exception: {0}", ex.StackTrace);
                Logger.Error("Main exception: {0}", ex.ToString());
            }
        }
    }
}
