/*
 * Checks whether any sal_mitarbeiterauszahlung row still refers to the given key_plzortnr through
 * FK_PlzOrtNr. The rows are limited to employees returned by _mitarbeiterDao.SearchList(true). It
 * reports (true, empty list) when nothing matches, or false with one resource message per matching
 * row naming the employee.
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

    internal class AuszahlungOrtschaftenFkChecker : IFkChecker
    {
        /// <summary>
        /// Obtained from the container when the checker is constructed and shared by all calls on
        /// this instance.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            // With no key there is nothing to look up, so the result is treated as free to delete
            // or change.
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var active    = _mitarbeiterDao.SearchList(true);
                var xpoResult = new XPCollection<sal_mitarbeiterauszahlung>(uow)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"FK_PlzOrtNr.key_plzortnr == {fk.Value}"),
                        new InOperator("key.fk_mitarbeiter", active.Select(x => x.key_mitarbeiter))),
                };
                // Each matching row adds its own message, so an employee with several matching
                // rows appears several times. ToList runs before the session is disposed, which
                // forces the query and the employee navigation reads while uow is still usable.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult
                           .Select(x => string.Format(
                                       MIVORIO.BIZ.Properties.Resources.AuszahlungOrtschaftenFkChecker_CheckFk_Auszahlung___0_____1___2_,
                                       x.key.fk_mitarbeiter.PersNr.SecureTrim(),
                                       x.key.fk_mitarbeiter.Name.SecureTrim(),
                                       x.key.fk_mitarbeiter.Vorname.SecureTrim()))
                           .ToList());
            }
        }
    }
}
