/*
 * Sends mail through an OAuth-authenticated SMTP client chosen on each call from the configured
 * service type, Google or Microsoft. Each client is built around an OIDC login client, the shared
 * token store and the injected SMTP sender. SendAsync copies only the recipient, subject and body
 * into EmailData, so attachments, CC, headers and the HTML flag of the MailMessage are not passed
 * on. A success, a reported failure or any exception each become a SendMailResult keyed by the
 * recipient, and the message is disposed in every case.
 */
using MailClientOauth2;
using MailClientOauth2.API;
using Payroll.EmailService.API;
using System;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using MailClientOauth2.Common.API;
using MailClientOauth2.Windows.Oidc;
using MailClientOauth2.WinForms.Oidc;
using NLog;

namespace Payroll.EmailService
{
    public class MailServiceV2
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly ISmtpEmailSender _smtpEmailSender;
        private readonly IEmailConfig _emailConfig;
        private readonly ITokenStore _tokenStore;
        /// <summary>
        /// A fixed 30-second wait for the Google browser login. EmailConnectionTestService takes
        /// this value from the configuration instead.
        /// </summary>
        private TimeSpan _browserTimeoutForGoogleLogin = TimeSpan.FromSeconds(30);

        public MailServiceV2(IEmailConfig emailConfig, ITokenStore tokenStore, ISmtpEmailSender smtpEmailSender)
        {
            _emailConfig = emailConfig;
            _tokenStore = tokenStore;
            _smtpEmailSender = smtpEmailSender;
        }

        public SendMailResult Send(MailAddress mailTo, MailMessage mailMessage)
        {
            // Runs SendAsync on a thread-pool thread and blocks the caller until it finishes.
            // Through this path the send cannot be cancelled.
            return Task.Run(() => this.SendAsync(mailTo, mailMessage, CancellationToken.None)).GetAwaiter().GetResult();
        }

        public async Task<SendMailResult> SendAsync(MailAddress mailTo, MailMessage mailMessage, CancellationToken cancellationToken)
        {
            try
            {
                // A new SMTP client and a new OIDC client are created for every send. Tokens carry
                // over between sends only through the token store.
                BaseSmtpOauthClient smtpOauthClient;
                switch (_emailConfig.EmailServiceType)
                {
                    case Enums.EmailServiceType.GoogleOAuthSMTP:
                        smtpOauthClient = GetGmailSmtpClient();
                        break;
                    case Enums.EmailServiceType.MicrosoftOAuthSMTP:
                        smtpOauthClient = GetMicrosoftSmtpCLient();
                        break;
                    default:
                        // Reached for SimpleSMTP or any other type. The catch below turns this
                        // exception into an error result instead of letting it propagate.
                        throw new NotSupportedException("Classic SMTP client type is not supported by OAuth service");
                }

                // Only the single recipient address is sent, not the message's full To, CC or Bcc
                // lists.
                var result = await smtpOauthClient.SendEmailAsync(new EmailData
                {
                    ToAddress = mailTo.ToString(),
                    Subject = mailMessage.Subject,
                    Body = mailMessage.Body
                }, cancellationToken)
                    .ConfigureAwait(false);

                // A send the client reports as failed yields an error result carrying
                // result.Error; nothing is thrown.
                return result.IsSuccess
                    ? new SendMailResult().AddMessage(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} successfully sent")
                    : new SendMailResult().AddError(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} was not sent: {result.Error}");
            }
            catch (Exception e)
            {
                // Prefers the inner exception's message when there is one. Cancellation through
                // the token also ends up here as an OperationCanceledException and becomes an
                // error result rather than propagating.
                var errorMessage = e.InnerException != null ? e.InnerException.Message : e.Message;
                Logger.Error(e);
                return new SendMailResult().AddError(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} was not sent: {errorMessage}");
            }
            finally
            {
                mailMessage.Dispose();
            }
        }

        private GmailSmtpClient GetGmailSmtpClient()
        {
            IOidcClient oidcClient = new WindowsBrowserGoogleOidcClient(_emailConfig.GoogleClientId, _emailConfig.GoogleClientSecret, _browserTimeoutForGoogleLogin);

            return new GmailSmtpClient(oidcClient, _tokenStore, _smtpEmailSender);
        }

        private MicrosoftSmtpClient GetMicrosoftSmtpCLient()
        {
            // Unlike the Google client, no login timeout is passed here.
            IOidcClient oidcClient = new WinFormsWebViewMicrosoftOidcClient(
                _emailConfig.MicrosoftClientId,
                _emailConfig.MicrosoftTenantId,
                _emailConfig.MicrosoftActiveDirectoryApplicationType);

            return new MicrosoftSmtpClient(oidcClient, _tokenStore, _smtpEmailSender);
        }
    }
}
