using System;
using MailClientOauth2;
using MailClientOauth2.API;
using Payroll.EmailService.API;
using Payroll.EmailService.TemplateEngine;
using StructureMap;

namespace Payroll.EmailService.IOC
{
    /// <summary>
    /// Registers the mail services; the configuration comes from the caller's factory on each resolve, and one
    /// token store is kept for the container's life.
    /// </summary>
    public class EmailServiceRegistry : Registry
    {
        public EmailServiceRegistry(Func<IContext, IEmailConfig> emailConfigFactory)
        {
            For<IEmailConfig>().Use("Email configuration", emailConfigFactory);
            For<ITokenStore>().Singleton().Use<InMemoryTokenStore>();
            For<ISmtpEmailSender>().Use<SmtpEmailSender>();
            For<IMailService>().Use<MailService>();
            For<ITemplateServiceProvider>().Singleton().Use<TemplateServiceProvider>();
        }
    }
}
