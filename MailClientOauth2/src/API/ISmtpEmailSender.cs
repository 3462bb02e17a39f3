using System.Threading;
using System.Threading.Tasks;
using OperationResult;
using MailKit.Security;
using MimeKit;

namespace MailClientOauth2.API
{
    /// <summary>
    /// Defines a method for sending email messages using the SMTP protocol.
    /// </summary>
    public interface ISmtpEmailSender
    {
        /// <summary>
        /// Asynchronously sends the specified email message.
        /// </summary>
        /// <param name="email">The email message to send.</param>
        /// <param name="userEmail">The email address of the user sending the mail.</param>
        /// <param name="accessToken">The access token for authenticating with the mail server.</param>
        /// <param name="host">The SMTP server hostname.</param>
        /// <param name="port">The port number of the SMTP server.</param>
        /// <param name="secureSocketOptions">Specifies the SSL/TLS security options to use when establishing the connection.</param>
        /// <param name="cancellationToken">The cancellation token to cancel the email sending operation if needed.</param>
        /// <returns>
        /// A task that represents the asynchronous email sending operation.
        /// The task result contains a status of the email sending operation.
        /// </returns>
        Task<Status<(bool isAuthenticationException, string error)>> SendEmailAsync(MimeMessage email,
            string userEmail,
            string accessToken,
            string host,
            int port,
            SecureSocketOptions secureSocketOptions,
            CancellationToken cancellationToken);
    }
}
