/*
 * Reports whether an OrgCode key is still assigned through sal_mitarbeiterorgcodes rows whose
 * key.fk_mastelle equals the FK_Stelle_Key of an employee from SearchList(true). A null key or no
 * match passes with an empty list. For each match it loads the MitarbeiterStelle row by that key
 * in the same session. It then formats a message with the shared Stelle-Funktion resource format:
 * trimmed PersNr, Name and Vorname, and the Stelle's Bezeichnung.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using Commons.API.i18n;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class OrgCodesFkChecker:IFkChecker
    {
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var xpCollection = new XPCollection<sal_mitarbeiterorgcodes>(session);
                var mitarbeiters = _mitarbeiterDao.SearchList(true);

                xpCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("fk_orgcode == {0}", fk.Value)),
                    new InOperator("key.fk_mastelle", mitarbeiters.Select(x => x.FK_Stelle_Key))
                );
                var result = xpCollection;
                return result.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                        result.Select(x =>
                        {
                            // This makes one ByPk lookup per matching row; if it returns null, the
                            // ?. chains give null arguments, which string.Format writes as empty
                            // text.
                            var stelle = _mitarbeiterStelleDao.ByPk(x.key.fk_mastelle, session);
                            return string.Format(Resources.StelleFunktionFkChecker_CheckFk__0_____1___2___Stelle__3_,
                                stelle?.fk_mitarbeiter.PersNr.SecureTrim(), stelle?.fk_mitarbeiter.Name.SecureTrim(), stelle?.fk_mitarbeiter.Vorname.SecureTrim(),
                                I18nUtils.GetBezeichnung(stelle?.FK_Stelle));
                        }).ToList()
                    );
            }
        }
    }
}
