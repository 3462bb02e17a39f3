/*
 * Reports whether an FFunktion key is still referenced by sal_xxmitarbeiterstelle rows of
 * employees returned by SearchList(true). Rows are matched by comparing Key_MaStelle with each
 * employee's FK_Stelle_Key. A null key or no match passes with an empty list. Each match yields a
 * message from a resource format shared with FunktionFkChecker, filled with the trimmed PersNr,
 * Name and Vorname and the Stelle's Bezeichnung from I18nUtils.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Model;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class FFunktionFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var xpCollection = new XPCollection<sal_xxmitarbeiterstelle>(session);
                var mitarbeiters = _mitarbeiterDao.SearchList(true);

                // For key 7 the parsed condition is FK_FFunktion.Key_FFunktion == 7, and the IN
                // part restricts it to the listed employees' rows.
                xpCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("FK_FFunktion.Key_FFunktion == {0}", fk.Value)),
                    new InOperator("Key_MaStelle", mitarbeiters.Select(x => x.FK_Stelle_Key))
                );
                var result = xpCollection;
                return result.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                        result.Select(x =>
                                string.Format(Resources.StelleFunktionFkChecker_CheckFk__0_____1___2___Stelle__3_,
                                    x.fk_mitarbeiter.PersNr.SecureTrim(),
                                    x.fk_mitarbeiter.Name.SecureTrim(),
                                    x.fk_mitarbeiter.Vorname.SecureTrim(),
                                    I18nUtils.GetBezeichnung(x.FK_Stelle)))
                            .ToList()
                    );
            }
        }
    }
}
