/*
 * Lists sal_mitarbeiter rows whose FK_Titel is the given title key. Only key_mitarbeiter values
 * from SearchList(true) count. Each hit becomes one line of the form PersNr - Name Vorname.
 */
using Commons;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.ioc;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class TitelFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();

            // The list is fetched first because its key_mitarbeiter values form the IN filter of
            // the query below.
            List<MIVORIO.BIZ.Model.PersBrowserStruct> pbs = _mitarbeiterDao.SearchList(true);

            XPCollection<sal_mitarbeiter> col = new XPCollection<sal_mitarbeiter>(session);
            col.Criteria = CriteriaOperator.And(CriteriaOperator.Parse($"FK_Titel.Key_Titel == {fk.Value}"),
                    new InOperator("key_mitarbeiter", pbs.Select(x => x.key_mitarbeiter)));
                if (col.IsNullOrEmpty())
                {
                    return (true, new List<string>());
                }

                // Example: PersNr "42 ", Name "Muster" and Vorname " Eva" give "42 - Muster Eva"
                // after SecureTrim.
                return (false, col.ToList().Select(m => m.PersNr.SecureTrim() + " - " + m.Name.SecureTrim() + " " + m.Vorname.SecureTrim()).ToList());
            }
        }
    }
