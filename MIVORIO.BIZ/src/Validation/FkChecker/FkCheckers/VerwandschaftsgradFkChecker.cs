/*
 * Tells whether a relationship degree key is still in use by employees. It loads the employee list
 * from the Mitarbeiter service, queries employee records in a new session that match the key and
 * belong to that list, and returns true with an empty list when nothing matches, or false with one
 * line per matching employee.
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
    internal class VerwandschaftsgradFkChecker : IFkChecker
    {
        /// <summary>
        /// Resolved from the container once, when the checker is created, and reused on every call.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();

        /// <summary>
        /// Same pattern as the title check, but matching the relationship degree key on employees
        /// from SearchList(true).
        /// </summary>
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();

            List<MIVORIO.BIZ.Model.PersBrowserStruct> pbs = _mitarbeiterDao.SearchList(true);
            XPCollection<sal_mitarbeiter> col = new XPCollection<sal_mitarbeiter>(session);
            // Both conditions must hold: the record's relationship degree key equals fk, and its
            // employee key appears among the keys in pbs.
            col.Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse($"fk_verwandtschaftsgrad.key_verwandtschaftsgrad == {fk.Value}"),
                    new InOperator("key_mitarbeiter", pbs.Select(x => x.key_mitarbeiter)));
                // Checking the collection is what runs the query against the session opened above.
                if (col.IsNullOrEmpty())
                {
                    return (true, new List<string>());
                }

                // Each entry reads "PersNr - Name Vorname", trimmed.
                return (false, col.ToList().Select(m => m.PersNr.SecureTrim() + " - " + m.Name.SecureTrim() + " " + m.Vorname.SecureTrim()).ToList());
            }
        }
    }
