/*
 * Describes the settings one mail account needs: host, port, login, TLS and timeout values for
 * SMTP, and client identifiers for Google or Microsoft OAuth sign-in. Every member can be both
 * read and set.
 */
using Enums = Payroll.EmailService.Enums;
using Common = MailClientOauth2.Common;

namespace Payroll.EmailService.API
{
    public interface IEmailConfig
    {
        bool IsActive { get; set; }
        /// <summary>
        /// The Google and Microsoft members below match, by name, the two OAuth values of this
        /// enum.
        /// </summary>
        Enums.EmailServiceType EmailServiceType { get; set; }
        string Host { get; set; }
        /// <summary>
        /// Port and both timeouts are nullable, so a config can leave them unset.
        /// </summary>
        int? Port { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        bool AuthEnabled { get; set; }
        bool TlsEncEnabled { get; set; }
        int? SendTimeout { get; set; }
        int? ReceiveTimeout { get; set; }
        string GoogleClientId { get; set; }
        string GoogleClientSecret { get; set; }
        int? BrowserResponseTimeoutInSeconds { get; set; }
        string MicrosoftClientId { get; set; }
        string MicrosoftTenantId { get; set; }
        Common.Enums.MicrosoftActiveDirectoryApplicationType MicrosoftActiveDirectoryApplicationType { get; set; }
    }
}
