/*
 * Sends built messages over SMTP one at a time and records each outcome in a SendResponse keyed by
 * the text of the first To address. A new SMTP client is made for every send from the injected
 * configuration. Each message that reaches the SMTP attempt is disposed afterwards, whether it was
 * sent or not.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using StructureMap;
using System;
using System.Net;
using System.Net.Mail;
using Commons;
using MIVORIO.BIZ.Mail.Models;


namespace MIVORIO.BIZ.Mail
{

    [Singleton]
    public class MailService
    {


        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly ISMTPConfig _smtpConfig;


        public MailService(ISMTPConfig config)
        {
            _smtpConfig = config;
        }

        /// <summary>
        /// Sends in sequence and merges each result, so texts recorded for the same first recipient
        /// are joined with line breaks in the combined response.
        /// </summary>
        public SendResponse SendList(IEnumerable<MailMessage> mailMessages)
        {
            SendResponse sendResponse = new SendResponse();
            foreach (var message in mailMessages)
            {
                sendResponse.AddResponse(Send(message));
            }
            return sendResponse;
        }

        public SendResponse Send(MailMessage mailMessage)
        {
            SendResponse sendResponse = new SendResponse();
            // Only the first To address is checked and used as the response key; further
            // recipients still receive the mail but get no entry of their own.
            MailAddress mailTo = mailMessage.To.FirstOrDefault();
            if (mailTo == null)
            {
                sendResponse.AddError("<empty>", "Keine E-Mail Adresse vorhanden");
                return sendResponse;
            }
            // With an inactive configuration nothing is sent, and the message stays undisposed
            // because this return comes before the try block.
            if (!_smtpConfig.IsActive)
            {
                sendResponse.AddError(mailTo.ToString(), "Die Konfiguration hat kein aktive Verbindung gesetzt.");
                return sendResponse;
            }
            Logger.Debug($"Trying to send mail to {mailMessage.To} with subject {mailMessage.Subject}");
            try
            {
                using (SmtpClient client = GetSmtpClient(_smtpConfig))
                {
                    client.Send(mailMessage);
                }
                sendResponse.AddMessage(mailTo.ToString(), $"Email to {mailMessage.To} for subject {mailMessage.Subject} successfully sent");
            }
            catch (Exception ex)
            {
                // The recipient's error text uses the inner exception's message when there is one,
                // otherwise the outer one; the full exception goes to the log.
                string error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                Logger.Error(ex);
                sendResponse.AddError(mailTo.ToString(), $"E-Mail an {mailMessage.To} mit Subjekt {mailMessage.Subject} wurde nicht versendet: {error}");
            }
            finally
            {
                mailMessage.Dispose();
            }
            return sendResponse;
        }

        private SmtpClient GetSmtpClient(ISMTPConfig config)
        {
            // Without configured values the port is 25 and the timeout 10000 milliseconds; default
            // credentials are used only when authentication is off, otherwise the configured user
            // name and password are set below.
            SmtpClient res = new SmtpClient(config.Host)
            {
                Port = config.Port ?? 25,
                Timeout = config.SendTimeout ?? 10000,
                EnableSsl = config.TlsEncEnabled,
                UseDefaultCredentials = !config.AuthEnabled
            };
            if (config.AuthEnabled)
            {
                res.Credentials = new NetworkCredential(config.Username, config.Password);
            }
            Logger.Debug($"SMTP Configuration:{ToString(res)}");
            return res;
        }

        private string ToString(SmtpClient client)
        {
            return $"SmtpClient[Host:{client.Host}, Port:{client.Port}, UseDefaultCredentials:{client.UseDefaultCredentials}]";
        }
    }
}
