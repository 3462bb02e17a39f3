/*
 * Lists three ways of sending mail: plain SMTP, or SMTP with Google or Microsoft OAuth.
 */
namespace Payroll.EmailService.Enums
{
    public enum EmailServiceType
    {
        SimpleSMTP,
        GoogleOAuthSMTP,
        MicrosoftOAuthSMTP,
    }
}
