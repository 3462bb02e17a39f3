/*
 * Builds a System.Net.Mail.MailMessage through a fluent chain that begins with Start and ends with
 * End. Start creates a fresh message and picks the template service and culture; End hands the
 * message out. Every other method changes the message held in the field and returns the same
 * factory, so calling any of them before Start throws a NullReferenceException. Template-based
 * methods render through the ITemplatesService taken from the provider, using the culture given to
 * Start. Because all state lives in fields, one instance builds one message at a time, and a new
 * Start replaces the message being built.
 */
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.Models;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text;
using NLog;

namespace Payroll.EmailService
{

    public class MailMessageFactory
    {

        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the message under construction; it is null until Start runs.
        /// </summary>
        private MailMessage _mailMessage;

        private ITemplatesService _templateService;

        private readonly ITemplateServiceProvider _provider;

        private CultureInfo _cultureInfo;

        public MailMessageFactory(ITemplateServiceProvider provider)
        {
            _provider = provider;
        }

        public MailMessageFactory Start(CultureInfo cultureInfo, TemplateType type)
        {
            logger.Debug(string.Format("Initializing MailMessageFactory with cultureInfo:{0} and html:{1}", cultureInfo, type));
            // All three encodings default to UTF-8. IsBodyHtml is true only for TemplateHtml, so
            // Simple and TemplateRaw produce plain-text bodies.
            _mailMessage = new MailMessage { BodyEncoding = System.Text.Encoding.UTF8, SubjectEncoding = System.Text.Encoding.UTF8, HeadersEncoding = System.Text.Encoding.UTF8, IsBodyHtml = type.Equals(TemplateType.TemplateHtml) };
            // The service is resolved on every Start, so a later chain with another TemplateType
            // renders with a different service.
            _templateService = _provider.Get(type);
            _cultureInfo = cultureInfo;

            return this;
        }
        public MailMessageFactory Encoding(Encoding encoding)
        {
            _mailMessage.BodyEncoding = encoding;
            _mailMessage.SubjectEncoding = encoding;
            _mailMessage.HeadersEncoding = encoding;

            return this;
        }

        public MailMessageFactory To(string to)
        {
            _mailMessage.To.Add(new MailAddress(to));
            return this;
        }

        /// <summary>
        /// Joins the addresses with commas and passes the result to MailAddressCollection.Add,
        /// which parses it into separate addresses. An empty list gives an empty string, which that
        /// method rejects with an ArgumentException.
        /// </summary>
        public MailMessageFactory To(List<string> to)
        {
            _mailMessage.To.Add(string.Join(",", to));
            return this;
        }

        public MailMessageFactory From(string from)
        {
            _mailMessage.From = new MailAddress(from);
            return this;
        }


        public MailMessageFactory Subject(string subject)
        {
            _mailMessage.Subject = subject;
            return this;
        }

        /// <summary>
        /// Renders both body and subject from the definition's keys with the same model and
        /// culture. This overwrites any Body or Subject set earlier in the chain, while a later
        /// Body or Subject call overwrites these.
        /// </summary>
        public MailMessageFactory MailDefinitionTemplate<T>(IEMailDefinition<T> template, T model)
        {
            _mailMessage.Body = _templateService.Parse(template.BodyKey, model, _cultureInfo);
            _mailMessage.Subject = _templateService.Parse(template.SubjectKey, model, _cultureInfo);

            return this;
        }

        public MailMessageFactory Subject<T>(string template, T model)
        {
            _mailMessage.Subject = _templateService.Parse(template, model, _cultureInfo);
            return this;
        }

        public MailMessageFactory Attachment(Attachment attachment)
        {
            _mailMessage.Attachments.Add(attachment);
            return this;
        }

        /// <summary>
        /// Hands each item to the single-attachment overload. The message then holds the
        /// attachments, and disposing the message disposes them as well.
        /// </summary>
        public MailMessageFactory Attachment(List<Attachment> attachments)
        {
            foreach (var attachment in attachments)
            {
                Attachment(attachment);
            }

            return this;
        }

        public MailMessageFactory Body(string body)
        {
            _mailMessage.Body = body;
            return this;
        }

        public MailMessageFactory Body<T>(string template, T model)
        {
            _mailMessage.Body = _templateService.Parse(template, model, _cultureInfo);
            return this;
        }

        public MailMessageFactory CC(List<string> cc)
        {
            _mailMessage.CC.Add(string.Join(",", cc));
            return this;
        }

        /// <summary>
        /// Merges the given collection into the existing headers. For a name that is already
        /// present, the value is appended rather than replaced.
        /// </summary>
        public MailMessageFactory Headers(NameValueCollection headers)
        {
            _mailMessage.Headers.Add(headers);
            return this;
        }

        public MailMessageFactory ReplyTo(List<string> replyTo)
        {
            foreach (var reply in replyTo)
            {
                ReplyTo(reply);
            }

            return this;
        }

        public MailMessageFactory ReplyTo(string replyTo)
        {
            _mailMessage.ReplyToList.Add(new MailAddress(replyTo));
            return this;
        }

        /// <summary>
        /// Returns the instance held in the field, not a copy. Further calls on this factory before
        /// the next Start still change the returned message.
        /// </summary>
        public MailMessage End()
        {
            return _mailMessage;
        }
    }
}
