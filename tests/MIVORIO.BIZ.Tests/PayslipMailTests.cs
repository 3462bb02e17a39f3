/*
 * Sends a payslip mail end to end and renders the status mail of a payslip mailing.
 * PayslipMailTests gives each test a database of its own, points XPO's process-wide data layer and
 * session at it, and seeds a company name and a German payslip text. The test stores SMTP
 * settings, fills the text's placeholders from a PayrollMailModel and builds the message with the
 * factory. It then sends the message through MailService to a local SmtpListener and parses what
 * the listener received. PayslipStatusMailTests renders its template inside a separate AppDomain
 * and reads the subject and body back through that domain's data slot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MimeKit;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Mail;
using MIVORIO.BIZ.Mail.Models;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.TemplateEngine;
using Payroll.Tests;
using Xunit;
using MailMessageFactory = Payroll.EmailService.MailMessageFactory;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Payslip mails through <see cref="MailService"/> as <see cref="Bootstrapper"/> hands it out, rendered through
    /// 009's templates and delivered with the SMTP settings of <see cref="SMTPConfig"/> (kept on MariaDB in a database
    /// of the test's own) to an SMTP server on this machine.
    /// </summary>
    public class PayslipMailTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so every test starts on a database of its
        /// own.
        /// </summary>
        readonly TestDatabase _database = new TestDatabase();

        public PayslipMailTests()
        {
            // DatabaseAndSchema lets XPO create the database and the tables of the persistent
            // classes on first use.
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(_database.ConnectionString, AutoCreateOption.DatabaseAndSchema);
            XpoDefault.Session = new Session();
            new sal_config(XpoDefault.Session) { sal_config_id = 1, Key = "firma.name", Value = "Muster AG" }.Save();
            new sal_mailtexte(XpoDefault.Session)
            {
                // The placeholders are numbered slots of PayrollMailModel.Replacements. With the
                // test's values, {$2} {$1} becomes month name and year, {$5} {$3} salutation and
                // last name, and {$7} and {$8} sender and company, as the final asserts show.
                key_mailtext = 1, fk_sprache = (int)Language.German, ReportTyp = (int)ReportDataType.LOHNBLATT,
                Betreff = "Lohnblatt {$2} {$1}", Body = "{$5} {$3}, im Anhang Ihr Lohnblatt. {$7}, {$8}"
            }.Save();
        }

        public void Dispose()
        {
            // XpoDefault is static, so clearing it keeps later tests in the process from reaching
            // this database after it is removed.
            Bootstrapper.Dispose();
            XpoDefault.Session = null;
            XpoDefault.DataLayer = null;
            _database.Dispose();
        }

        [Fact]
        public void PayslipMailIsRenderedFromTheStoredTextAndSentWithTheStoredSettings()
        {
            // The listener runs on the port it reports and records the AUTH lines and raw messages
            // it receives. Disposing it stops it after the asserts.
            using (var server = new SmtpListener())
            {
                var settings = Bootstrapper.GetInstance<ISMTPConfig>();
                settings.IsActive = true;
                settings.Host = "127.0.0.1";
                settings.Port = server.Port;
                settings.AuthEnabled = true;
                settings.Username = "lohn";
                settings.Password = "Geheim-24";
                // Saving the items persists the settings the mail is sent with, as the AUTH assert
                // later shows.
                Bootstrapper.GetInstance<IConfigDao>().Save(settings.Items);
                var german = CultureInfoProvider.CultureInfoByLanguage(Language.German);
                var text = Bootstrapper.GetInstance<MailTexteDao>().GetTexte(ReportDataType.LOHNBLATT)[Language.German];
                var values = new PayrollMailModel
                {
                    CultureInfo = german, Date = new DateTime(2024, 3, 31), Name = "Muster", Vorname = "Anna", Geschlecht = Geschlecht.Weiblich,
                    Absender = "Ihre Lohnbuchhaltung", Firma = "Muster AG"
                }.Replacements();
                // The builder is used in order: Start with culture and template type, then the
                // addresses, subject and body with the same replacements, the attachment, and End
                // to build the message.
                var payslip = Bootstrapper.GetInstance<MailMessageFactory>().Start(german, TemplateType.Simple).From("lohn@example.org").To("anna@example.org")
                    .Subject(text.Subject, values).Body(text.Body, values)
                    .Attachment(new Attachment(new MemoryStream(Encoding.UTF8.GetBytes("PDF")), "lohnblatt.pdf")).End();

                var response = Bootstrapper.GetInstance<MailService>().Send(payslip);

                var employee = new sal_mitarbeiter(XpoDefault.Session) { PersNr = "7", Name = "Muster", Vorname = "Anna", persinfo5 = "anna@example.org" };
                // Convert pairs each recipient's state with the employee stored under its address,
                // so the single entry belongs to the one recipient.
                var state = Assert.Single(response.Convert(new Dictionary<string, sal_mitarbeiter> { { "anna@example.org", employee } }));
                // On failure the assert prints the response's error messages.
                Assert.True(SendStatus.SUCCESSFUL == state.Status.Status, response.ErrorMessages);
                // The password was stored encrypted and reaches the server in plain text.
                Assert.Equal("AUTH PLAIN " + Convert.ToBase64String(Encoding.ASCII.GetBytes("\0lohn\0Geheim-24")), Assert.Single(server.AuthLines));
                // Exactly one message must have arrived, and MimeKit parses its raw text.
                var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Assert.Single(server.Messages))));
                // The body's surrounding whitespace and any leading byte order mark are trimmed
                // before the comparison.
                Assert.Equal(("Lohnblatt März 2024", "Sehr geehrte Frau Muster, im Anhang Ihr Lohnblatt. Ihre Lohnbuchhaltung, Muster AG"),
                    (mail.Subject, mail.TextBody.Trim().TrimStart('\uFEFF')));
                // The attachment keeps the file name it was given.
                Assert.Equal("lohnblatt.pdf", Assert.Single(mail.Attachments).ContentDisposition.FileName);
            }
        }

    }

    /// <summary>
    /// The status mail of a payslip mailing (<see cref="MailRepository.MAIL_LOHNBLATT"/>), rendered from the template
    /// that ships in MailTemplates through 009's message factory as <see cref="Bootstrapper"/> hands it out.
    /// </summary>
    public class PayslipStatusMailTests
    {
        [Fact]
        public void StatusMailOfAPayslipMailingIsRenderedFromItsTemplate()
        {
            // Under Mono, RazorEngine 3.3.0 compiles no template once the database client's framework facades are
            // loaded, so the template is rendered in a fresh AppDomain.
            var domain = AppDomain.CreateDomain("templates", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // DoCallBack runs the static method in the other domain, where static state,
                // including the Bootstrapper, is separate from this domain's.
                domain.DoCallBack(RenderStatusMail);
                Assert.Equal(("Lohnblatt-Versand Lohnblatt vom 31.03.2024",
                        "Lohn: Versand Lohnblatt vom 31.03.2024 (Muster AG, Datenbank lohn)\n[7] Muster, Anna(anna@example.org): Erfolgreich"),
                    ((string, string))domain.GetData("result"));
            }
            finally
            {
                // Unload runs in finally, so a failing render does not leave the domain and its
                // loaded assemblies behind.
                AppDomain.Unload(domain);
            }
        }

        static void RenderStatusMail()
        {
            // The templates ship beside the program; the test runner runs a shadow copy of the assemblies elsewhere.
            ((TemplateServiceProvider)Bootstrapper.GetInstance<ITemplateServiceProvider>()).TemplateDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MailTemplates");
            // One employee state marked successful gives the single "[7] …: Erfolgreich" line of
            // the expected body.
            var status = new LohnblattStatusEmailModel
            {
                Application = "Lohn", Name = "Muster AG", DB = "lohn", Report = "Lohnblatt", Date = "31.03.2024",
                EmployeeMailStates = new List<EmployeeMailState>
                {
                    new EmployeeMailState { PersNr = "7", LastName = "Muster", FirstName = "Anna", EmailAddress = "anna@example.org", Status = new SendMailStatus { Status = SendStatus.SUCCESSFUL } }
                }
            };
            // TemplateRaw with MailDefinitionTemplate renders subject and body from the
            // MAIL_LOHNBLATT template, filled with the status model.
            var mail = Bootstrapper.GetInstance<MailMessageFactory>().Start(CultureInfoProvider.CultureInfoByLanguage(Language.German), TemplateType.TemplateRaw)
                .From("lohn@example.org").To("hr@example.org").MailDefinitionTemplate(MailRepository.MAIL_LOHNBLATT, status).End();
            // CRLF becomes LF and the body is trimmed, so the comparison does not depend on the
            // template file's line endings.
            AppDomain.CurrentDomain.SetData("result", (mail.Subject, mail.Body.Trim().Replace("\r\n", "\n")));
        }
    }
}
