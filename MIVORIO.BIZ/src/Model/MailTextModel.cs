/*
 * Maps one sal_mailtexte row to a mail text with body, subject, report type and language, trimming
 * both texts with SecureTrim.
 */
using System;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class MailTextModel : ModelBase<Int32>
    {
        public MailTextModel()
        {
        }

        public MailTextModel(sal_mailtexte source)
        {
            Id = source.key_mailtext;
            // Both this cast and the language cast are unchecked enum conversions: a stored number
            // with no matching member gives an undefined enum value, not an exception.
            ReportDataType = (ReportDataType) source.ReportTyp;
            Body = source.Body.SecureTrim();
            Subject = source.Betreff.SecureTrim();
            Language = (Commons.Language) source.fk_sprache;
        }

        public override Int32 Id { get; set; }

        public String Body { get; set; }
        public String Subject { get; set; }
        public ReportDataType ReportDataType { get; set; }
        public Commons.Language Language { get; set; }

        public override string ToString()
        {
            return string.Format(@"MailTextModel[Id:{0}, ReportDataType:{1}, Language:{2}]", Id, ReportDataType, Language);
        }
    }
}
