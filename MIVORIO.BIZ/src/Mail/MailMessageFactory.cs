/*
 * Builds one MailMessage through a fluent chain. Start creates the message with UTF-8 encodings
 * and picks a template service and culture, the other calls fill addresses, subject, body,
 * attachments and headers, and End hands the finished message out. Template-based calls parse
 * their key or text with the service and culture chosen in Start, so Start must come first; before
 * it, every other call fails on a null message. The instance holds one message at a time, and each
 * new Start replaces it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Net.Mail;
using System.Text;
using NLog;
using MIVORIO.BIZ.TemplateEngine;
using Type = MIVORIO.BIZ.TemplateEngine.Type;

namespace MIVORIO.BIZ.Mail
{

    public class MailMessageFactory
    {

        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private MailMessage _mailMessage;

        private ITemplatesService _templateService;

        private readonly ITemplateServiceProvider _provider;

        private CultureInfo _cultureInfo;


        public MailMessageFactory(ITemplateServiceProvider provider)
        {
            _provider = provider;
        }


        /// <summary>
        /// IsBodyHtml is true only for Type.TemplateHtml, and the same type selects the template
        /// service from the provider, so HTML and plain text are parsed by separate services.
        /// </summary>
        public MailMessageFactory Start(CultureInfo cultureInfo, Type type)
        {
            logger.Debug($"Initializing MailMessageFactory with cultureInfo:{cultureInfo} and html:{type}");
            _mailMessage = new MailMessage
            {
                BodyEncoding = System.Text.Encoding.UTF8,
                SubjectEncoding = System.Text.Encoding.UTF8,
                HeadersEncoding = System.Text.Encoding.UTF8,
                IsBodyHtml = type.Equals(Type.TemplateHtml),
            };
            _templateService = _provider.Get(type);
            _cultureInfo = cultureInfo;
            return this;
        }


        /// <summary>
        /// Replaces all three UTF-8 defaults set in Start, so it only has effect when called after
        /// Start.
        /// </summary>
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
        /// The addresses are joined with commas, for example ["a@x", "b@x"] becomes "a@x,b@x", and
        /// MailAddressCollection.Add parses that string back into separate recipients.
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
        /// Sets both body and subject from the definition's keys, which overwrites any earlier
        /// Subject or Body call; a later Subject or Body call overwrites them in turn.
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

        public MailMessageFactory Headers(NameValueCollection headers)
        {
            _mailMessage.Headers.Add(headers);
            return this;
        }

        /// <summary>
        /// Each address is parsed and added on its own through the single-address overload, unlike
        /// To and CC, which join their lists into one string.
        /// </summary>
        public MailMessageFactory ReplyTo(List<string> replyTo)
        {
            foreach (var mailaddress in replyTo)
            {
                ReplyTo(mailaddress);
            }

            return this;
        }

        public MailMessageFactory ReplyTo(string replyTo)
        {
            _mailMessage.ReplyToList.Add(new MailAddress(replyTo));
            return this;
        }

        /// <summary>
        /// Returns the same instance the factory holds; a later Start builds a new message and
        /// leaves this one as it is.
        /// </summary>
        public MailMessage End()
        {
            return (_mailMessage);
        }
    }
}
