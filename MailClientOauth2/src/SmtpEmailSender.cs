/*
 * Sends one message over a new SMTP connection authenticated with the OAuth2 SASL mechanism.
 * Failures come back as an error tuple whose flag marks authentication failures, so the caller can
 * decide whether to obtain new tokens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OperationResult;
using MailClientOauth2.API;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;

namespace MailClientOauth2
{
    /// <summary>
    /// Facilitates sending email messages using the SMTP protocol.
    /// </summary>
    public class SmtpEmailSender : ISmtpEmailSender
    {
        public async Task<Status<(bool isAuthenticationException, string error)>> SendEmailAsync(MimeMessage email, string userEmail, string accessToken,
            string host,
            int port, SecureSocketOptions secureSocketOptions, CancellationToken cancellationToken)
        {
            try
            {
                // The sender is reset on each call, so a message reused for a retry carries only
                // the current user's address.
                email.From.Clear();
                email.From.Add(MailboxAddress.Parse(userEmail));

                using var smtp = new SmtpClient();
                
                await smtp.ConnectAsync(host,
                    port,
                    secureSocketOptions, 
                    cancellationToken);
                
                var sasl = new SaslMechanismOAuth2(userEmail, accessToken);
                await smtp.AuthenticateAsync(sasl, cancellationToken);

                await smtp.SendAsync(email, cancellationToken);
                await smtp.DisconnectAsync(true, cancellationToken);

                return Helpers.Ok();
            }
            catch (OperationCanceledException)
            {
                // Cancellation escapes as an exception instead of becoming an error result.
                throw;
            }
            catch (AuthenticationException authException)
            {
                // Only AuthenticationException sets the flag to true; connect, send and parse
                // errors return false.
                return Helpers.Error((true, authException.Message));
            }
            catch (System.Exception e)
            {
                return Helpers.Error((false, e.Message));
            }
        }
    }
}
