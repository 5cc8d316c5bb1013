/*
 * Drives the support-ticket form. On each Send it reads the four fields and validates them. It
 * then either lists the problems, or submits the ticket and shows the returned number. After a
 * successful submission, the same Send action closes the form instead of sending again. Failures
 * during submission are logged and shown together with the model's online contact link.
 */
using System;
using System.Net.Mail;
using System.Windows.Forms;

namespace Container.HelpControl.SupportTicket
{
    public class CreateSupportTicketPresenter
    {
        private CreateSupportTicketModel model = null;
        private ICreateSupportTicketView view = null;

        /// <summary>
        /// Set only after a ticket has been created. Once it is true, later Send events close the
        /// view instead of submitting again.
        /// </summary>
        private bool ticketSent = false;

        public CreateSupportTicketPresenter( CreateSupportTicketModel model, ICreateSupportTicketView view )
        {
            this.model = model;
            this.view = view;
            this.view.SetHeaderIcon(model.GetHeaderIcon());
            this.view.Send += new Action(view_Send);
        }

        private async void view_Send()
        {
            if (ticketSent == false)
            {
                var subject = view.GetSubject();
                var details = view.GetDetails();
                var name = view.GetName();
                var email = view.GetEmail();
                var errorMessage = Validate(subject, details, name, email);
                // An empty string from Validate means every field passed.
                if (string.IsNullOrEmpty(errorMessage) == true)
                {
                    try
                    {
                        // The view enters its sending state before the await and leaves it on both
                        // the success path and the failure path.
                        view.StartSendingState();
                        var ticketId = await model.CreateSupportTicket(subject, details, name, email);
                        view.StopSendingState();
                        var thankYouMessage = string.Format("Thank you! Ticket #{0} has been created. We will contact you as soon as possible.", ticketId);
                        view.SuccessSend(thankYouMessage);
                        // This is set only after SuccessSend, so a failure earlier in the block
                        // leaves the form ready for another try.
                        ticketSent = true;
                    }
                    catch (Exception ex)
                    {
                        // show error message
                        Utils.Logger.Error("CreateSupportTicketPresenter.view_Send: {0}", ex.ToString());
                        // The message is passed in parts around the link, so the view can place
                        // the online contact address between the two text pieces.
                        view.ShowFailureSend("Unable to create new support ticket.", "Unfortunately, we are unable to create new support ticket at this moment. Please try again or contact us using our website: ",
                                             model.GetOnlineSendLink(), ". We are sorry for the inconvenience.", "Information");
                        view.StopSendingState();
                    }
                }
                else
                {
                    view.ShowValidationError("Please correct the following: ", errorMessage, "Information");
                }
            }
            else
            {
                view.CloseView();
            }
        }

        /// <summary>
        /// Collects one line per problem instead of stopping at the first. For example, an empty
        /// subject with the email "abc" gives "Subject: This field is required." and "Invalid email
        /// address.", each ending in a newline. The format check runs only for a non-empty email,
        /// so an empty email gets only the required message.
        /// </summary>
        private string Validate( string subject, string details, string name, string email )
        {
            var message = string.Empty;
            if (string.IsNullOrEmpty(subject) == true)
            {
                message += "Subject: This field is required." + Environment.NewLine;
            }
            if (string.IsNullOrEmpty(details) == true)
            {
                message += "Details: This field is required." + Environment.NewLine;
            }
            if (string.IsNullOrEmpty(name) == true)
            {
                message += "Name: This field is required." + Environment.NewLine;
            }
            if (string.IsNullOrEmpty(email) == true)
            {
                message += "Email: This field is required." + Environment.NewLine;
            }
            else
            {
                if (IsValidEmail(email) == false)
                    message += "Invalid email address." + Environment.NewLine;
            }
            return message;
        }

        private bool IsValidEmail( string email )
        {
            try
            {
                var mailAddress = new MailAddress(email);
                return mailAddress.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
