/*
 * Builds a MimeMessage with one recipient, the subject and an HTML body; the sender is left empty
 * here and set at send time.
 */
using MailClientOauth2.API;
using MimeKit;

namespace MailClientOauth2.Mappers
{
    internal class EmailDataToMimeMessageMapper
    {
        public MimeMessage Map(EmailData emailData)
        {
            var email = new MimeMessage();
            email.To.Add(MailboxAddress.Parse(emailData.ToAddress));
            email.Subject = emailData.Subject;
            email.Body = new TextPart(MimeKit.Text.TextFormat.Html)
            {
                Text = emailData.Body
            };

            return email;
        }
    }
}
