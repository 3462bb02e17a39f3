/*
 * Sends a MailMessage over classic SMTP with a new SmtpClient built from the configuration on each
 * call. Success or any exception is turned into a SendMailResult keyed by the given recipient. The
 * message is disposed afterwards in both cases.
 */
using System;
using System.Net;
using System.Net.Mail;
using Payroll.EmailService.API;
using NLog;

namespace Payroll.EmailService
{
    public class MailServiceV1
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEmailConfig _smtpConfig;

        public MailServiceV1(IEmailConfig config)
        {
            _smtpConfig = config;
        }

        public SendMailResult Send(MailAddress mailTo, MailMessage mailMessage)
        {
            Logger.Debug($"Trying to send mail to {mailMessage.To} with subject {mailMessage.Subject}");
            try
            {
                // The client is created for this one send and disposed right after it.
                using (var smtp = GetSmtpClient(_smtpConfig)) smtp.Send(mailMessage);

                return new SendMailResult().AddMessage(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} successfully sent");
            }
            catch (Exception e)
            {
                // Reports the inner exception's message when there is one, otherwise the
                // exception's own. The full exception still goes to the log.
                var secondText = e.InnerException != null ? e.InnerException.Message : e.Message;
                Logger.Error(e);
                return new SendMailResult().AddError(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} was not sent: {secondText}");
            }
            finally
            {
                // Runs on success and on failure alike, so the caller's message and its
                // attachments can no longer be used after Send returns.
                mailMessage.Dispose();
            }
        }

        private SmtpClient GetSmtpClient(IEmailConfig config)
        {
            // Port falls back to 25 and Timeout to 10000 ms when unset. Default credentials are
            // used only when authentication is off; otherwise the username and password below are
            // set.
            var smtp = new SmtpClient(config.Host)
            {
                Port = config.Port.GetValueOrDefault(25),
                Timeout = config.SendTimeout.GetValueOrDefault(10000),
                EnableSsl = config.TlsEncEnabled,
                UseDefaultCredentials = !config.AuthEnabled
            };

            if (config.AuthEnabled)
            {
                smtp.Credentials = new NetworkCredential(config.Username, config.Password);
            }

            Logger.Debug("SMTP Configuration:" + ToString(smtp));

            return smtp;
        }

        private string ToString(SmtpClient client)
        {
            // Lists only host, port and the default-credentials flag, so the debug log does not
            // include the username or password.
            return $"SmtpClient[Host:{client.Host}, Port:{client.Port}, UseDefaultCredentials:{client.UseDefaultCredentials}]";
        }
    }
}
