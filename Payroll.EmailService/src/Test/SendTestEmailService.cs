/*
 * Sends a one-off test mail for a configuration passed in by the caller, which need not be the one
 * the application is using. It builds the message from the test mail definition and sends it
 * through a MailService created on the spot around that configuration. Only the injected token
 * store and SMTP sender are reused.
 */
using MailClientOauth2.API;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.Models;
using System.Threading;
using System.Threading.Tasks;
using Commons;

namespace Payroll.EmailService.Test
{
    public class SendTestEmailService
    {
        private readonly MailMessageFactory _mailMessageFactory;
        private readonly ITokenStore _tokenStore;
        private readonly ISmtpEmailSender _smtpEmailSender;

        public SendTestEmailService(MailMessageFactory mailMessageFactory, ITokenStore tokenStore, ISmtpEmailSender smtpEmailSender)
        {
            _mailMessageFactory = mailMessageFactory;
            _tokenStore = tokenStore;
            _smtpEmailSender = smtpEmailSender;
        }

        public Task<SendMailResult> SendTestEmailAsync(IEmailConfig testEmailConfig, string testEmailAddress, CancellationToken cancellationToken)
        {
            var mailMessageTest = CreateTestMessage(testEmailAddress);
            // Creating new senders on each call means the test runs against exactly
            // testEmailConfig. An inactive configuration still returns an error result from
            // MailService rather than throwing.
            var mailService = new MailService(testEmailConfig, new MailServiceV1(testEmailConfig), new MailServiceV2(testEmailConfig, _tokenStore, _smtpEmailSender));
            return mailService.SendAsync(mailMessageTest, cancellationToken);
        }

        private System.Net.Mail.MailMessage CreateTestMessage(string testEmailAddress)
        {
            var model = new TestEmailModel();
            // The test address is both sender and recipient, and TemplateRaw gives a plain-text
            // body. Start on the shared factory replaces any message it was building.
            return _mailMessageFactory.Start(CultureInfoProvider.Current, TemplateType.TemplateRaw)
                .From(testEmailAddress).To(testEmailAddress)
                .MailDefinitionTemplate(MailRepository.MAIL_TEST, model).End();
        }
    }
}
