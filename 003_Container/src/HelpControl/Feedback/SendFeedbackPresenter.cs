/*
 * Connects the feedback model to its view. The constructor fills in the title, prompt and icon and
 * subscribes to Send. Each Send then either submits the text or, once a send has succeeded, closes
 * the dialog. The feedbackSent flag is the only state kept between presses, so the same button
 * first sends and then acts as OK.
 */
using System;

namespace Container.HelpControl.Feedback
{
    public class SendFeedbackPresenter
    {
        private SendFeedbackModel model = null;
        private ISendFeedbackView view = null;
        private bool feedbackSent = false;

        public SendFeedbackPresenter(SendFeedbackModel model, ISendFeedbackView view)
        {
            this.model = model;
            this.view = view;
            this.view.SetFormHeaderText("Leave feedback about " + model.GetAppName());
            this.view.SetFeedbackLabelText("What feedback do you have for us?");
            this.view.SetHeaderIcon(model.GetIcon());
            this.view.Send += view_Send;
        }

        async void view_Send()
        {
            // After a successful send the view shows an OK button, and this check makes that press
            // close the form instead of sending again.
            if (!feedbackSent)
            {
                string details = view.GetDetails();

                if (!String.IsNullOrEmpty(details))
                {
                    try
                    {
                        view.StartSendingState();

                        await model.SendFeedback(details);

                        // StopSendingState must run before SuccessSend. It restores the button
                        // text saved when sending started, which would otherwise overwrite the OK
                        // label that SuccessSend sets.
                        view.StopSendingState();

                        view.SuccessSend("Thank you! We appreciate you taking time to send us your thoughts on "
                                            + model.GetAppName() + ".");

                        feedbackSent = true;
                    }
                    catch (Exception e)
                    {
                        Utils.Logger.Error("SendFeedbackPresenter.view_Send: {0}", e.ToString());
                        view.ShowFailureSend("Unable to send message.",
                            "Unfortunately, we are unable to send the message at this moment. Please try again or send your message using our website: ",
                            model.GetOnlineSendLink(),
                            ". We are sorry for the inconvenience.",
                            "Information");

                        view.StopSendingState();
                    }
                }
                else
                {
                    view.ShowValidationError("Please enter your message.", "", "Information");
                }
            }
            else
            {
                view.CloseView();
            }
        }
    }
}
