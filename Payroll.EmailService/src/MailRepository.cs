/*
 * Exposes the known mail definitions as static instances, for
 * MailMessageFactory.MailDefinitionTemplate to render. Each definition pairs a body template key
 * and a subject key with a model type. The concrete definition classes are private, so callers
 * reach them only through these fields.
 */
using System;
using Payroll.EmailService.API;
using Payroll.EmailService.Models;

namespace Payroll.EmailService
{
    public class MailRepository
    {
        public static IEMailDefinition<ReportStatusEmailModel> MAIL_REPORTSTATUS = new MailReportStatus();
        public static IEMailDefinition<TestEmailModel> MAIL_TEST = new TestMail();
        public static IEMailDefinition<ErrorEmailModel> MAIL_ERROR = new ErrorMail();

        private class MailReportStatus : MailDefinitionBase<ReportStatusEmailModel>
        {
            public override string BodyKey
            {
                get { return "MailReportStatusBody"; }
            }

            public override string SubjectKey
            {
                get { return "MailReportStatusSubject"; }
            }
        }

        private class TestMail : MailDefinitionBase<TestEmailModel>
        {
            public override string BodyKey
            {
                get { return "TestMailBody"; }
            }

            public override string SubjectKey
            {
                get { return "TestMailSubject"; }
            }
        }

        private class ErrorMail : MailDefinitionBase<ErrorEmailModel>
        {
            public override string BodyKey
            {
                get { return "ErrorMailBody"; }
            }

            public override string SubjectKey
            {
                get { return "ErrorMailSubject"; }
            }
        }

        /// <summary>
        /// Model creates a fresh default instance on every read through Activator.CreateInstance. T
        /// therefore needs a public parameterless constructor, or the getter throws
        /// MissingMethodException at run time.
        /// </summary>
        private abstract class MailDefinitionBase<T> : IEMailDefinition<T>
        {
            public abstract string BodyKey { get; }

            public abstract string SubjectKey { get; }

            public T Model
            {
                get { return Activator.CreateInstance<T>(); }
            }
        }
    }
}
