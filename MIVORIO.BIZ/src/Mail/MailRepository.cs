/*
 * Holds one shared definition per mail kind, each binding a model type to the template keys for
 * its body and subject, which MailMessageFactory.MailDefinitionTemplate hands to the template
 * service.
 */
using System;
using MIVORIO.BIZ.Mail.Models;
using Payroll.EmailService.Models;

namespace MIVORIO.BIZ.Mail
{
    public class MailRepository
    {


        public static IEMailDefinition<LohnblattStatusEmailModel> MAIL_LOHNBLATT = new MailLohnBlatt();
        public static IEMailDefinition<TestEmailModel> MAIL_TEST = new TestMail();
        public static IEMailDefinition<ErrorEmailModel> MAIL_ERROR = new ErrorMail();


        private class MailLohnBlatt : MailDefinitionBase<LohnblattStatusEmailModel>
        {

            public override string BodyKey => "MailLohnblattBody";

            public override string SubjectKey => "MailLohnblattSubject";

        }


        private class TestMail : MailDefinitionBase<TestEmailModel>
        {

            public override string BodyKey => "TestMailBody";

            public override string SubjectKey => "TestMailSubject";
        }

        private class ErrorMail : MailDefinitionBase<ErrorEmailModel>
        {

            public override string BodyKey => "ErrorMailBody";

            public override string SubjectKey => "ErrorMailSubject";
        }

        /// <summary>
        /// The subclasses only supply the two keys; the model comes from this base.
        /// </summary>
        private abstract class MailDefinitionBase<T> : IEMailDefinition<T>
        {

            public abstract string BodyKey { get; }

            public abstract string SubjectKey { get; }

            /// <summary>
            /// Each read creates a new default instance of T, so T needs a public parameterless
            /// constructor or Activator throws at run time.
            /// </summary>
            public T Model => Activator.CreateInstance<T>();
        }
    }
}
