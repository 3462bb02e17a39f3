/*
 * Checks whether sal_bur records linked to active positions still use the given PLZOrt_ID. It
 * first gets the employees from SearchList(true) and collects their non-null FK_Stelle_Key values.
 * It passes those keys to _burStelleDao.GetAllActive to get the BUR_ID set, then queries sal_bur
 * by key and ID set and names each hit.
 */
namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Ortschaften
{
    using System.Collections.Generic;
    using System.Linq;

    using Commons;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using MIVORIO.BIZ.Connection;
    using ioc = MIVORIO.BIZ.ioc;

    internal class BurOrtschaftenFkChecker : IFkChecker
    {
        private readonly Mitarbeiter _mitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();

        /// <summary>
        /// Supplies the BUR ids that belong to the collected position keys, and this set bounds the
        /// sal_bur query.
        /// </summary>
        private readonly BURStelle _burStelleDao = ioc.Bootstrapper.GetInstance<BURStelle>();

        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            // These lookups happen before the session is opened, so they do not use uow. Employees
            // without FK_Stelle_Key are skipped. For example, keys {5, null, 7} become [5, 7].
            var active = _mitarbeiterDao.SearchList(true);
            var stellenKeys = active
                              .Where(x => x.FK_Stelle_Key.HasValue)
                              .Select(x => x.FK_Stelle_Key.Value).ToList();
            var bursKeys = _burStelleDao.GetAllActive(stellenKeys);
            using (var uow = ConnectionFactory.GetSession())
            {
                var xpoResult = new XPCollection<sal_bur>(uow)
                {
                    Criteria = CriteriaOperator.And(
                        CriteriaOperator.Parse($"PLZOrt_ID == {fk.Value}"),
                        new InOperator("BUR_ID", bursKeys)),
                };
                // Each BUR found adds one message built from its trimmed Name. No match gives
                // (true, empty list).
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult.Select(x => string.Format(MIVORIO.BIZ.Properties.Resources.BurOrtschaftenFkChecker_CheckFk_BUR__0__, x.Name.SecureTrim()))
                                .ToList());
            }
        }
    }
}
