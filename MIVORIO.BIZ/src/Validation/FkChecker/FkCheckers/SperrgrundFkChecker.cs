/*
 * Reports whether a Sperrgrund key is still set as fk_gesperrtgrund on sal_xxmitarbeiterstelle
 * rows whose Key_MaStelle matches the FK_Stelle_Key of an employee from SearchList(true). A null
 * key or no match passes with an empty list. Otherwise the result is false, with one trimmed
 * "PersNr - Name Vorname" line per row.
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
    internal class SperrgrundFkChecker : IFkChecker
    {
        
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
        
        public (bool Result, List<string> errorMessage) CheckFk(int? fk)
        {
            if (!fk.HasValue) return (true, new List<string>());
            using (var session = ConnectionFactory.GetSession())
            {
                var xpCollection = new XPCollection<sal_xxmitarbeiterstelle>(session);
                var mitarbeiters = _mitarbeiterDao.SearchList(true);

                // For key 3 the parsed part is fk_gesperrtgrund == 3; the key is an int, so the
                // formatted text holds only an integer literal.
                xpCollection.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse(string.Format("fk_gesperrtgrund == {0}", fk.Value)),
                    new InOperator("Key_MaStelle", mitarbeiters.Select(x => x.FK_Stelle_Key))
                );
                var result = xpCollection;
                return result.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                        result.Select(x =>
                                x.fk_mitarbeiter.PersNr.SecureTrim() + " - " + x.fk_mitarbeiter.Name.SecureTrim() +
                                " " + x.fk_mitarbeiter.Vorname.SecureTrim())
                            .ToList()
                    );
            }
        }
    }
}
