/*
 * Applies the shared OAuth2 SMTP sending flow to Google's mail server on port 587, with the
 * connection upgraded through STARTTLS.
 */
using MailClientOauth2.API;
using MailClientOauth2.Common.API;
using MailKit.Security;

namespace MailClientOauth2
{
    /// <summary>
    /// Provides SMTP functionality with OAuth2 authentication for Google Mail.
    /// </summary>
    public class GmailSmtpClient : BaseSmtpOauthClient
    {
        /// <summary>
        /// Only the OIDC client, token store and sender vary; the server settings are fixed.
        /// </summary>
        public GmailSmtpClient(IOidcClient oidcClient,
            ITokenStore tokenStore,
            ISmtpEmailSender smtpEmailSender) : 
            base("smtp.gmail.com",
            587,
            SecureSocketOptions.StartTls,
            oidcClient,
            tokenStore,
            smtpEmailSender)
        {
        }
    }
}
