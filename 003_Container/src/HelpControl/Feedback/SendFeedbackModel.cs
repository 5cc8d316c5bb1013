/*
 * Holds the application name, header icon and system information the feedback dialog needs. It
 * sends feedback by passing the app name, the user's text and the configured install id to a new
 * MessageSender.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace Container.HelpControl.Feedback
{
    public class SendFeedbackModel
    {
        readonly string appName = null;
        readonly Icon headerIcon = null;
        readonly SystemInfo systemInfo = null;

        public SendFeedbackModel(string appName, Icon headerIcon, SystemInfo sysInfo)
        {
            this.appName = appName;
            this.headerIcon = headerIcon;
            this.systemInfo = sysInfo;
        }

        public string GetAppName()
        {
            return appName;
        }

        public Icon GetIcon()
        {
            return headerIcon;
        }

        public async Task<int> SendFeedback(string details)
        {
            // The sender's int result is returned unchanged, and an exception from the sender
            // reaches the caller through the awaited task.
            return await new MessageSender().SendFeedback(appName, details, ConfigProvider.Instance.InstallId);
        }

        public string GetOnlineSendLink()
        {
            return systemInfo.GiveFeedbackLink;
        }
    }
}
