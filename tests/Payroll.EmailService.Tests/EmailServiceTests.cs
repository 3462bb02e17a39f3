/*
 * Tests the e-mail service against the local SmtpListener, using an in-memory IEmailConfig whose
 * defaults point at the loopback host with five-second timeouts. One test builds a message with an
 * attachment through the StructureMap container and checks the PLAIN login and the MIME content
 * the server received. Another checks the connection test against an open and a closed port. The
 * template-based tests run in a separate AppDomain through InFreshDomain, passing input and result
 * as domain data: one sends the test mail and one renders the error mail body.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Commons.Service;
using MailClientOauth2.Common.Enums;
using MimeKit;
using Payroll.EmailService;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.IOC;
using Payroll.EmailService.Models;
using Payroll.EmailService.Test;
using Payroll.EmailService.TemplateEngine;
using StructureMap;
using Xunit;

public class EmailServiceTests
{
    /// <summary>
    /// Properties a test does not set keep these defaults; properties without an initialiser keep
    /// their type's default, so EmailServiceType is the enum's default value.
    /// </summary>
    private class EmailConfig : IEmailConfig
    {
        public bool IsActive { get; set; } = true;
        public EmailServiceType EmailServiceType { get; set; }
        public string Host { get; set; } = "127.0.0.1";
        public int? Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool AuthEnabled { get; set; }
        public bool TlsEncEnabled { get; set; }
        public int? SendTimeout { get; set; } = 5000;
        public int? ReceiveTimeout { get; set; } = 5000;
        public string GoogleClientId { get; set; }
        public string GoogleClientSecret { get; set; }
        public int? BrowserResponseTimeoutInSeconds { get; set; }
        public string MicrosoftClientId { get; set; }
        public string MicrosoftTenantId { get; set; }
        public MicrosoftActiveDirectoryApplicationType MicrosoftActiveDirectoryApplicationType { get; set; }
    }

    [Fact]
    public void Sends_mail_with_attachment_over_smtp()
    {
        using (var server = new SmtpListener())
        {
            // With authentication: Mono's SmtpClient refuses the default credentials that an unauthenticated send sets.
            var config = new EmailConfig { Port = server.Port, AuthEnabled = true, Username = "payroll", Password = "secret" };
            // The registry takes a function that supplies the configuration; here it always
            // returns the same object, whatever it is passed.
            var container = new Container(new EmailServiceRegistry(_ => config));
            var message = container.GetInstance<MailMessageFactory>().Start(CultureInfo.InvariantCulture, TemplateType.Simple)
                .From("payroll@example.org").To("hr@example.org").Subject("Lohnblatt 2024-01").Body("Im Anhang das Lohnblatt.")
                .Attachment(new Attachment(new MemoryStream(Encoding.UTF8.GetBytes("PDF")), "lohnblatt.pdf")).End();

            var result = container.GetInstance<IMailService>().Send(message);

            Assert.True(result.Successful, result.ErrorMessages);
            // SASL PLAIN sends the authorisation identity, user and password separated by NUL
            // bytes. The identity is empty here, which gives the leading \0.
            Assert.Equal("AUTH PLAIN " + System.Convert.ToBase64String(Encoding.ASCII.GetBytes("\0payroll\0secret")), Assert.Single(server.AuthLines));
            var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Assert.Single(server.Messages))));
            // Mono's System.Net.Mail writes the UTF-8 byte order mark at the start of the body.
            Assert.Equal(("Lohnblatt 2024-01", "Im Anhang das Lohnblatt."), (mail.Subject, mail.TextBody.Trim().TrimStart('\uFEFF')));
            var attachment = (MimePart)Assert.Single(mail.Attachments);
            var content = new MemoryStream();
            // DecodeTo undoes the transfer encoding, so the three bytes of "PDF" can be compared
            // as text.
            attachment.Content.DecodeTo(content);
            Assert.Equal(("lohnblatt.pdf", "PDF"), (attachment.FileName, Encoding.UTF8.GetString(content.ToArray())));
        }
    }

    [Fact]
    public async Task Connection_test_reports_open_and_closed_port()
    {
        var service = new EmailConnectionTestService();
        using (var server = new SmtpListener())
        {
            Assert.True((await service.CheckConnectionAsync(new EmailConfig { Port = server.Port }, CancellationToken.None)).IsSuccess);
        }
        // Starting and stopping a listener on port 0 yields a port that was free a moment ago and
        // now has nothing listening, so the connection test below cannot connect.
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var closedPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var closed = await service.CheckConnectionAsync(new EmailConfig { Port = closedPort }, CancellationToken.None);

        Assert.False(closed.IsSuccess);
        Assert.StartsWith("SMTP Server Fehler: ", closed.ErrorInfo);
    }

    // Under Mono, RazorEngine 3.3.0 cannot compile a template once MailKit's System.Memory is loaded (CS1685 on
    // System.Span), so the template jobs run in a fresh AppDomain.
    private static object InFreshDomain(System.CrossAppDomainDelegate job, object input = null)
    {
        // The new domain takes the current setup information, so it resolves assemblies from the
        // same base directory as the test.
        var domain = System.AppDomain.CreateDomain("templates", null, System.AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // Input and result travel as domain data because a CrossAppDomainDelegate takes no
            // arguments and returns nothing. The job reads "input" and writes "result" inside the
            // new domain.
            domain.SetData("input", input);
            domain.DoCallBack(job);
            return domain.GetData("result");
        }
        finally
        {
            // Unloading in finally discards the domain and the assemblies it loaded, even when the
            // job throws.
            System.AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void Test_mail_goes_to_the_test_address()
    {
        using (var server = new SmtpListener())
        {
            // The listener's port is the job's input. The job hands back "sent", or the service's
            // error messages when the send fails.
            Assert.Equal("sent", InFreshDomain(SendTestMail, server.Port));

            var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Assert.Single(server.Messages))));
            Assert.Equal(("Testmail", "tester@example.org", "tester@example.org"), (mail.Subject, mail.From.ToString(), mail.To.ToString()));
        }
    }

    private static void SendTestMail()
    {
        // The subject and body templates are written into a MailTemplates folder beside the
        // FileSystemService assembly for this send, and the folder is deleted after the send.
        var directory = Path.Combine(Path.GetDirectoryName(typeof(FileSystemService).Assembly.Location), "MailTemplates");
        Directory.CreateDirectory(directory);
        File.WriteAllText(Path.Combine(directory, "TestMailSubject.template"), "Testmail");
        File.WriteAllText(Path.Combine(directory, "TestMailBody.template"), "Die Verbindung funktioniert.");
        var config = new EmailConfig { Port = (int)System.AppDomain.CurrentDomain.GetData("input"), AuthEnabled = true, Username = "u", Password = "p" };
        var service = new Container(new EmailServiceRegistry(_ => config)).GetInstance<SendTestEmailService>();

        // The job blocks on the asynchronous send with .Result, because the AppDomain callback is
        // synchronous.
        var result = service.SendTestEmailAsync(config, "tester@example.org", CancellationToken.None).Result;

        Directory.Delete(directory, true);
        System.AppDomain.CurrentDomain.SetData("result", result.Successful ? "sent" : result.ErrorMessages);
    }

    [Fact]
    public void Html_template_falls_back_to_german_and_encodes_the_model()
    {
        // The template is requested for fr-CH, but only a German one exists. The expected text
        // therefore shows both the fallback to German and the HTML encoding of "<" in the error
        // text.
        Assert.Equal("<p>Lohn: a &lt; b</p>", InFreshDomain(RenderErrorMail));
    }

    private static void RenderErrorMail()
    {
        var directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(directory);
        // The random temporary folder holds only the _de variant of the error body, so the fr-CH
        // request below has no file of its own.
        File.WriteAllText(Path.Combine(directory, "ErrorMailBody_de.template"), "<p>@Model.Application: @Model.Error</p>");
        var templates = new FileTemplatesService(new FileSystemService(), directory, true);
        System.AppDomain.CurrentDomain.SetData("result", templates.Parse(MailRepository.MAIL_ERROR.BodyKey, new ErrorEmailModel { Application = "Lohn", Error = "a < b" }, new CultureInfo("fr-CH")));
        Directory.Delete(directory, true);
    }
}
