/*
 * Reports whether an Austrittsgrund key is still used by sal_xxmitarbeiterstelle rows. Only rows
 * whose Key_MaStelle equals the FK_Stelle_Key of an employee returned by SearchList(true) count,
 * so other sal_xxmitarbeiterstelle rows that reference the key are ignored. A null key or no match
 * passes with an empty list. Otherwise the result is false, with one trimmed "PersNr - Name
 * Vorname" line per row.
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
    internal class AustrittsgrundFkChecker : IFkChecker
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
                    CriteriaOperator.Parse(string.Format("FK_Austrittsgrund.key_austrittsgrund == {0}", fk.Value)),
                    new InOperator("Key_MaStelle", mitarbeiters.Select(x => x.FK_Stelle_Key))
                );
                var result = xpCollection;
                // The list is built with ToList inside the using block, so every row and its
                // fk_mitarbeiter is read before the session is disposed.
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
