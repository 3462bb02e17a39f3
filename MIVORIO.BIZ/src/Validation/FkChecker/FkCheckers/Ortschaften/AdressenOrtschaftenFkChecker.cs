/*
 * Checks whether any sal_mitarbeiteradressen row still refers to the given key_plzortnr. CheckFk
 * opens a session and loads the matching rows, keeping only those whose employee appears in
 * _mitarbeiterDao.SearchList(true). It turns each hit into a resource message built from the
 * employee's trimmed PersNr, Name and Vorname.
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

    internal class AdressenOrtschaftenFkChecker : IFkChecker
    {
        /// <summary>
        /// Resolved from the container once per checker instance and reused by every CheckFk call.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            // A null key refers to nothing, so it counts as unreferenced and returns (true, empty
            // list).
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var active    = _mitarbeiterDao.SearchList(true);
                var xpoResult = new XPCollection<sal_mitarbeiteradressen>(uow)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"fk_plzort.key_plzortnr == {fk.Value}"),
                        new InOperator("key.fk_mitarbeiter", active.Select(x => x.key_mitarbeiter))),
                };
                // Any match yields false plus one line per address row. If one employee has two
                // addresses at key 42, the result holds two identical lines. The list is built
                // inside the using block, so the collection loads while the session is open.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult.Select(x => string.Format(
                                                MIVORIO.BIZ.Properties.Resources.AdressenOrtschaftenFkChecker_CheckFk_Adresse___0_____1___2_,
                                                x.key.fk_mitarbeiter.PersNr.SecureTrim(),
                                                x.key.fk_mitarbeiter.Name.SecureTrim(),
                                                x.key.fk_mitarbeiter.Vorname.SecureTrim()))
                                .ToList());
            }
        }
    }
}
