/*
 * Converts mail text rows (sal_mailtexte) to MailTextModel and back, and selects the texts of one
 * report type. MdoToModel and ModelToMdo convert between stored ints and the Language and
 * ReportDataType enums. GetModelsByType filters everything returned by GetModels in memory, and
 * GetTexte turns that result into a lookup by language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Dao
{
    public class MailTexteDao : BaseModelDao<sal_mailtexte, MailTextModel, int>
    {
        public override int GetNextKey(Object arg = null)
        {
            // The next key is the current maximum key plus one.
            return new XPQuery<sal_mailtexte>(XpoDefault.Session).Max(t => t.key_mailtext) + 1;
        }

        public override void MdoToModel(sal_mailtexte mdo, MailTextModel model)
        {
            model.Id = mdo.key_mailtext;
            model.Language = (Language)mdo.fk_sprache;
            model.ReportDataType = (ReportDataType)mdo.ReportTyp;
            // Subject and Body are trimmed on read but stored as given in ModelToMdo.
            model.Subject = mdo.Betreff.SecureTrim();
            model.Body = mdo.Body.SecureTrim();
        }

        public override void ModelToMdo(Session session, MailTextModel model, sal_mailtexte mdo)
        {
            mdo.key_mailtext = model.Id;
            mdo.fk_sprache = Convert.ToInt32(model.Language);
            mdo.ReportTyp = Convert.ToInt32(model.ReportDataType);
            mdo.Betreff = model.Subject;
            mdo.Body = model.Body;
        }

        public Dictionary<Language, MailTextModel> GetTexte(ReportDataType reportDataType)
        {
            // ToDictionary throws if two texts of the same report type share a language, so each
            // language may appear once per type.
            return GetModelsByType(reportDataType).ToDictionary(x => x.Language, x => x);
        }

        public List<MailTextModel> GetModelsByType(ReportDataType reportDataType)
        {
            return GetModels().Where(x => x.ReportDataType == reportDataType).ToList();
        }
    }
}
