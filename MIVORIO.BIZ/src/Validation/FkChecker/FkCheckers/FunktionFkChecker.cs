/*
 * Reports whether a Funktion key is still referenced by sal_xxmitarbeiterstelle rows belonging to
 * employees from SearchList(true), matched by comparing Key_MaStelle with their FK_Stelle_Key. A
 * null key or no match passes with an empty list. Otherwise the result is false, with one message
 * per row. Messages use the same resource format as FFunktionFkChecker: trimmed PersNr, Name and
 * Vorname, then the Stelle's Bezeichnung.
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
    internal class FunktionFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var xpCollection = new XPCollection<sal_xxmitarbeiterstelle>(session);
                var mitarbeiters = _mitarbeiterDao.SearchList(true);

                xpCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("FK_Funktion.Key_Funktion == {0}", fk.Value)),
                    new InOperator("Key_MaStelle", mitarbeiters.Select(x => x.FK_Stelle_Key))
                );
                var result = xpCollection;
                // ToList runs inside the using block, so the rows and their related objects are
                // read while the session is still open.
                return result.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                        result.Select(x =>
                                string.Format(Resources.StelleFunktionFkChecker_CheckFk__0_____1___2___Stelle__3_, x.fk_mitarbeiter.PersNr.SecureTrim(),
                                    x.fk_mitarbeiter.Name.SecureTrim(), x.fk_mitarbeiter.Vorname.SecureTrim(),
                                    I18nUtils.GetBezeichnung(x.FK_Stelle)))
                            .ToList()
                    );
            }
        }
    }
}
