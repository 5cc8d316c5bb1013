/*
 * Defines the dialog contract the feedback presenter drives. The view raises Send when the user
 * submits and hands back the typed text through GetDetails. Otherwise it only displays what it is
 * told, including a busy state bracketed by StartSendingState and StopSendingState.
 */
using System;
using System.Drawing;

namespace Container.HelpControl.Feedback
{
    public interface ISendFeedbackView : IDisposable
    {
        event Action Send;

        string GetDetails();

        void ShowValidationError(string headerText,
                                string validationMessage,
                                string validationCaption);

        void SetFormHeaderText(string text);

        void SetFeedbackLabelText(string text);

        void ShowView();

        void CloseView();

        void SuccessSend(string message);

        void SetHeaderIcon(Icon icon);

        void ShowFailureSend(string headerText,
                            string textBeforeLink,
                            string onlineLink,
                            string textAfterLink,
                            string formCaption);

        void StartSendingState();
        
        void StopSendingState();
    }
}
