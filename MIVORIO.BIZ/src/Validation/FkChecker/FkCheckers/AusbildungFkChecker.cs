/*
 * Decides whether an Ausbildung key may be treated as unused by querying sal_mitarbeiterausbildung
 * rows that point at it and belong to employees from SearchList(true). A null key passes with an
 * empty list. Any matching row makes the result false, with one trimmed "PersNr - Name Vorname"
 * line per row.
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

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class AusbildungFkChecker : IFkChecker
    {
        
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var xpCollection = new XPCollection<sal_mitarbeiterausbildung>(session);
                var mitarbeiters = _mitarbeiterDao.SearchList(true);

                // Both conditions must hold. For key 42 the parsed part reads
                // fk_ausbildung.Key_Ausbildung == 42, and the IN part limits rows to the keys of
                // the listed employees.
                xpCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("fk_ausbildung.Key_Ausbildung == {0}", fk.Value)),
                    new InOperator("key.fk_mitarbeiter", mitarbeiters.Select(x => x.key_mitarbeiter))
                );
                var result = xpCollection;
                return result.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                        result.Select(x =>
                                x.key.fk_mitarbeiter.PersNr.SecureTrim() + " - " +
                                x.key.fk_mitarbeiter.Name.SecureTrim() + " " +
                                x.key.fk_mitarbeiter.Vorname.SecureTrim())
                            .ToList()
                    );
            }
        }
    }
}
