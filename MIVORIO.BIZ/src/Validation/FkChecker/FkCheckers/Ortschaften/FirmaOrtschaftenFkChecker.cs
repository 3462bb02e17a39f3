/*
 * Checks whether any sal_firma row refers to the given key_plzortnr, with no employee filter. It
 * returns (true, empty list) for a null key or no match. Otherwise it returns false with one
 * message per company built from its trimmed bezeichnung.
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

    internal class FirmaOrtschaftenFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                var xpoResult = new XPCollection<sal_firma>(uow)
                {
                    Criteria = CriteriaOperator.Parse($"fk_plzortnr.key_plzortnr == {fk.Value}"),
                };
                // Every matching company is listed, so the caller sees all companies blocking the
                // key.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false,
                       xpoResult.Select(x => string.Format(MIVORIO.BIZ.Properties.Resources.FirmaOrtschaftenFkChecker_CheckFk_Firma___0_, x.bezeichnung.SecureTrim())).ToList());
            }
        }
    }
}
