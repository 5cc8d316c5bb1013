/*
 * Gives the support-ticket presenter its header icon, a fallback online support link and the
 * ticket submission. Submission adds the balloon title and the configured install id to the user's
 * four fields and returns the number of the new ticket.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Container.HelpControl.SupportTicket
{
    public class CreateSupportTicketModel
    {
        private Icon headerIcon = null;
        private SystemInfo systemInfo = null;
        
        public CreateSupportTicketModel(Icon headerIcon, SystemInfo sysInfo)
        {
            this.headerIcon = headerIcon;
            this.systemInfo = sysInfo;
        }

        public string GetOnlineSendLink()
        {
            return systemInfo.ContactSupportLink;
        }

        public async Task<int> CreateSupportTicket(string subject, string details, string name, string email)
        {
            var messageSender = new MessageSender();
            // Note the argument order: email comes before name in this call, the reverse of this
            // method's own parameter list.
            var ticketId = await messageSender.CreateSupportTicket(subject, details, email, name,
                                                                         systemInfo.BalloonTitle,
                                                                         ConfigProvider.Instance.InstallId);
            return ticketId;
        }

        public Icon GetHeaderIcon()
        {
            return headerIcon;
        }
    }
}
