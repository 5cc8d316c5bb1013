/*
 * Lists what the help panel view exposes. It has parameterless events for its actions, such as
 * feedback, support ticket, licence entry and links, plus an awaitable version check. It also has
 * setters for the texts, logo and licence state it displays.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Container.HelpControl
{
    public interface IHelpView
    {
        event Action CreateSupportTicket,
                    ProvideFeedback, 
                    InputLicense,
                    OpenOnlineKB,
                    OpenWebsiteLink;

        event Func<Task> CheckVersion;      

        void SetCopyrightText(string appName);
        void SetWebsiteLink(string text);
        void SetVersionText(string text);
        void SetLicenseText(string text);
        void SetOnlineKBText(string text);
        void SetLicenseValidity(bool isValid);
        void SetLogo(Bitmap bitmap);
        void SetInputLicenseKeyButtonText(string text);
    }
}
