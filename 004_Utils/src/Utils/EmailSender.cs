/*
 * Sends one plain-text email over SMTP to a set host on port 25 with SSL enabled, logging in as
 * the sender with the given password. Every argument is traced first, with the password masked. No
 * status is returned, so failures show up as exceptions from the System.Net.Mail classes.
 */
namespace Utils
{
   using System.Net;
   using System.Net.Mail;

   public class EmailSender
   {
      public enum Status
      {
         OK = 0,
         FAIL = 1
      }

      /// <summary>
      /// Sends an email.
      /// </summary>
      /// <param name="emailFrom"></param>
      /// <param name="emailFromPassword"></param>
      /// <param name="emailFromDisplayName"></param>
      /// <param name="emailTo"></param>
      /// <param name="emailToDisplayName"></param>
      /// <param name="subject"></param>
      /// <param name="body"></param>
      public static void SendEmail
      (
        string emailFrom,
        string emailFromPassword,
        string emailFromDisplayName,
        string emailTo,
        string emailToDisplayName,
        string subject,
        string body
      )
      {
         Logger.Trace("EmailSender.SendEmail: emailFrom: {0}", emailFrom);
         Logger.Trace("EmailSender.SendEmail: emailFromDisplayName: {0}", emailFromDisplayName);
         // Only a mask reaches the trace, never the real password.
         Logger.Trace("EmailSender.SendEmail: emailFromPassword: {0}", "***");
         Logger.Trace("EmailSender.SendEmail: emailTo: {0}", emailTo);
         Logger.Trace("EmailSender.SendEmail: emailToDisplayName: {0}", emailToDisplayName);
         Logger.Trace("EmailSender.SendEmail: subject: {0}", subject);
         Logger.Trace("EmailSender.SendEmail: body: {0}", body);

         // MailAddress parses both addresses here, so a malformed address throws before any
         // connection is made.
         var fromAddress = new MailAddress(emailFrom, emailFromDisplayName);
         var toAddress = new MailAddress(emailTo, emailToDisplayName);

         // The credentials use the parsed address part, not the display name. The client and the
         // message are both disposed once the send finishes.
         using (var smtp = new SmtpClient
         {
            Host = "mail.tornevex.example",
            Port = 25,
            EnableSsl = true,
            DeliveryMethod = SmtpDeliveryMethod.Network,
            UseDefaultCredentials = false,
            Credentials = new NetworkCredential(fromAddress.Address, emailFromPassword)
         })
         using (var message = new MailMessage(fromAddress, toAddress)
         {
            Subject = subject,
            Body = body
         })
         {
            // The call blocks until the server accepts the message or the send fails with an
            // exception.
            smtp.Send(message);
         }
      }
   }
}
