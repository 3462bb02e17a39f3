/*
 * Registers the SMTP configuration, template service provider, mail service, mail message factory
 * and mail text data access with the container under the default lifecycle.
 * ITemplateServiceProvider and TemplateServiceProvider are separate registrations of one class.
 * Errors are logged as fatal and swallowed, so setup continues with the registrations made so far.
 */
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mail;
using Payroll.EmailService.API;
using Payroll.EmailService.TemplateEngine;
using StructureMap;

namespace MIVORIO.BIZ.ioc
{
    class TemplatesAndMailRegistry : Registry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        public TemplatesAndMailRegistry()
        {
            Logger.Debug("Scanning TemplatesAndMailRegistry");
            try
            {
                For<ISMTPConfig>().Use<SMTPConfig>();
                For<ITemplateServiceProvider>().Use<TemplateServiceProvider>();
                For<TemplateServiceProvider>().Use<TemplateServiceProvider>();
                For<MailService>().Use<MailService>();
                For<Payroll.EmailService.MailMessageFactory>().Use<Payroll.EmailService.MailMessageFactory>();
                For<MailTexteDao>().Use<MailTexteDao>();
            }
            catch (System.Exception exc)
            {
                Logger.Fatal(exc);
                return;
            }

            Logger.Debug("TemplatesAndMailRegistry successfully scanned");
        }
    }
}
