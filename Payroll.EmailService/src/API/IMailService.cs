/*
 * Sends one System.Net.Mail message and returns the outcome as a SendMailResult.
 */
using System.Net.Mail;

namespace Payroll.EmailService.API
{
    public interface IMailService
    {
        SendMailResult Send(MailMessage mailMessage);
    }
}
