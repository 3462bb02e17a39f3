/*
 * Applies the shared OAuth2 SMTP sending flow to the Office 365 SMTP server on port 587 with
 * STARTTLS.
 */
using MailClientOauth2.API;
using MailClientOauth2.Common.API;
using MailKit.Security;

namespace MailClientOauth2
{
    /// <summary>
    /// Provides SMTP functionality with OAuth2 authentication for Microsoft Mail.
    /// </summary>
    public class MicrosoftSmtpClient : BaseSmtpOauthClient
    {
        /// <summary>
        /// Callers supply authentication, storage and sending; the host, port and security are
        /// fixed.
        /// </summary>
        public MicrosoftSmtpClient(IOidcClient oidcClient,
            ITokenStore tokenStore,
            ISmtpEmailSender smtpEmailSender) :
            base("smtp.office365.com",
                587,
                SecureSocketOptions.StartTls,
                oidcClient,
                tokenStore,
                smtpEmailSender)
        {
        }
    }
}
