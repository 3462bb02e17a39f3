/*
 * Checks whether sal_mitarbQstELM rows still point at the given place key, restricted to employees
 * from _mitarbeiterDao.SearchList(true). It returns (true, empty list) when no row matches.
 * Otherwise it returns false with one resource message per row built from the linked employee's
 * trimmed number and names.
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

    internal class QstMutationenOrtschaftenFkChecker : IFkChecker
    {
        /// <summary>
        /// Container-provided and held for the checker's lifetime. SearchList(true) is called again
        /// on every CheckFk.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            // A null key means there is nothing to search, so it counts as unreferenced.
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var active    = _mitarbeiterDao.SearchList(true);
                var xpoResult = new XPCollection<sal_mitarbQstELM>(uow)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"fk_qstort == {fk.Value}"),
                        new InOperator("FK_Mitarbeiter.key_mitarbeiter", active.Select(x => x.key_mitarbeiter))),
                };
                // Multiple matching rows for the same employee each produce their own line.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult.Select(x => string.Format(
                                            MIVORIO.BIZ.Properties.Resources.QstMutationenOrtschaftenFkChecker_CheckFk_QST_Mutationen___0_____1___2_,
                                            x.FK_Mitarbeiter.PersNr.SecureTrim(),
                                            x.FK_Mitarbeiter.Name.SecureTrim(),
                                            x.FK_Mitarbeiter.Vorname.SecureTrim()))
                                .ToList());
            }
        }
    }
}
