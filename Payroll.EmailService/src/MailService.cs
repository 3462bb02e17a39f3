/*
 * Sends a built MailMessage after checking that it has a recipient and that the configuration is
 * active. It then passes the message to MailServiceV1 for plain SMTP, or to MailServiceV2 for any
 * other service type, and folds the sender's result into a fresh SendMailResult. Send and
 * SendAsync take the same steps and differ only in the OAuth branch, which SendAsync awaits
 * instead of blocking on. The early exits return before any sender runs, so in those cases nothing
 * here disposes the message.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using NLog;

namespace Payroll.EmailService
{
    public class MailService : IMailService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEmailConfig _smtpConfig;
        private readonly MailServiceV1 _mailServiceV1;
        private readonly MailServiceV2 _mailServiceV2;

        public MailService(IEmailConfig config, MailServiceV1 mailServiceV1, MailServiceV2 mailServiceV2)
        {
            _smtpConfig = config;
            _mailServiceV1 = mailServiceV1;
            _mailServiceV2 = mailServiceV2;
        }

        public SendMailResult Send(System.Net.Mail.MailMessage mailMessage)
        {
            var response = new SendMailResult();
            // Only the first To address becomes the result key. MailServiceV1 still sends the
            // whole message, while MailServiceV2 addresses only this first recipient.
            var mailTo = mailMessage.To.FirstOrDefault();

            if (mailTo == null)
            {
                // Uses the literal "<empty>" as the result key because there is no address to key
                // the error by.
                response.AddError("<empty>", "Keine E-Mail Adresse vorhanden");
                return response;
            }

            if (!_smtpConfig.IsActive)
            {
                response.AddError(mailTo.ToString(), "Die Konfiguration hat kein aktive Verbindung gesetzt.");
                return response;
            }

            Logger.Debug($"Trying to send mail to {mailMessage.To} with subject {mailMessage.Subject}");
            // Every type other than SimpleSMTP goes to MailServiceV2, which turns unhandled types
            // into an error result.
            SendMailResult mailSendResponse = _smtpConfig.EmailServiceType == EmailServiceType.SimpleSMTP ?
                _mailServiceV1.Send(mailTo, mailMessage) :
                _mailServiceV2.Send(mailTo, mailMessage);
            response.AddResponse(mailSendResponse);

            return response;
        }

        public async Task<SendMailResult> SendAsync(System.Net.Mail.MailMessage mailMessage, CancellationToken cancellationToken)
        {
            var response = new SendMailResult();
            var mailTo = mailMessage.To.FirstOrDefault();

            if (mailTo == null)
            {
                response.AddError("<empty>", "Keine E-Mail Adresse vorhanden");
                return response;
            }

            if (!_smtpConfig.IsActive)
            {
                response.AddError(mailTo.ToString(), "Die Konfiguration hat kein aktive Verbindung gesetzt.");
                return response;
            }

            Logger.Debug($"Trying to send mail to {mailMessage.To} with subject {mailMessage.Subject}");
            // The SimpleSMTP path stays synchronous here too, so SendAsync blocks the calling
            // thread for the whole SMTP send in that case.
            SendMailResult mailSendResponse = _smtpConfig.EmailServiceType == EmailServiceType.SimpleSMTP ?
                _mailServiceV1.Send(mailTo, mailMessage) :
                await _mailServiceV2.SendAsync(mailTo, mailMessage, cancellationToken);
            response.AddResponse(mailSendResponse);

            return response;
        }
    }
}
