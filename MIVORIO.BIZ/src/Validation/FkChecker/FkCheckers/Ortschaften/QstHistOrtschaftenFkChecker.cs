/*
 * Checks whether sal_mitarbQstCodeHist rows still refer to the given key_plzortnr through
 * fk_qstort. Only rows of employees whose key_mitarbeiter is in _mitarbeiterDao.SearchList(true)
 * are counted. The method returns (true, empty list) when nothing is found. Otherwise it returns
 * false with one message per history row naming the employee.
 */
using ioc = MIVORIO.BIZ.ioc;
namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Ortschaften
{
    using System.Collections.Generic;
    using System.Linq;

    using Commons;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using MIVORIO.BIZ.Connection;

    using MIVORIO.BIZ.Validation.FkChecker.FkCheckers;

    internal class QstHistOrtschaftenFkChecker : IFkChecker
    {
        /// <summary>
        /// Resolved from the container per checker instance and used to narrow the query to listed
        /// employees.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            // A missing key is reported as unreferenced right away, without opening a session.
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var active    = _mitarbeiterDao.SearchList(true);
                var xpoResult = new XPCollection<sal_mitarbQstCodeHist>(uow)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"fk_qstort.key_plzortnr == {fk.Value}"),
                        new InOperator("FK_Mitarbeiter.key_mitarbeiter", active.Select(x => x.key_mitarbeiter))),
                };
                // One message per history row, so an employee with several rows on key 42 is
                // listed once per row. The list is materialized inside the using block.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult.Select(x => string.Format(
                                            MIVORIO.BIZ.Properties.Resources.QstHistOrtschaftenFkChecker_CheckFk_QST___0_____1___2_,
                                            x.FK_Mitarbeiter.PersNr.SecureTrim(),
                                            x.FK_Mitarbeiter.Name.SecureTrim(),
                                            x.FK_Mitarbeiter.Vorname.SecureTrim()))
                                .ToList());
            }
        }
    }
}
