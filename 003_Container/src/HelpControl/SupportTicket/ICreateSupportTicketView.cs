/*
 * Describes the support ticket dialog, shaped like the feedback dialog contract. Send signals
 * submission, and four getters return the subject, details, name and email. The remaining members
 * show results and validation messages, and a busy state runs between StartSendingState and
 * StopSendingState.
 */
using System;
using System.Drawing;

namespace Container.HelpControl.SupportTicket
{
    public interface ICreateSupportTicketView : IDisposable
    {
        event Action Send;

        string GetSubject();

        string GetDetails();

        string GetName();

        string GetEmail();

        void SetHeaderIcon(Icon icon);

        void ShowView();

        void CloseView();

        void SuccessSend(string message);

        void ShowFailureSend(string headerText,
                            string textBeforeLink,
                            string onlineLink,
                            string textAfterLink,
                            string formCaption);

        void ShowValidationError(string headerText,
                                string validationMessage,
                                string validationCaption);

        void StartSendingState();

        void StopSendingState();
    }
}
