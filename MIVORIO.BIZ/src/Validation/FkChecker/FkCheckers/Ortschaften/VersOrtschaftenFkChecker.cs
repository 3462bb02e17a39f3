/*
 * Checks whether any sal_versicherungen row with Deleted = 0 refers to the given key_plzortnr. It
 * returns false with one message per matching row built from GetBezeichnung(), or (true, empty
 * list) otherwise.
 */
using ioc = MIVORIO.BIZ.ioc;
namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Ortschaften
{
    using System.Collections.Generic;
    using System.Linq;

    using Commons;
    using Commons.API.i18n;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using MIVORIO.BIZ.Connection;

    using MIVORIO.BIZ.Properties;

    internal class VersOrtschaftenFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
            {
                return (true, new List<string>());
            }

            using (var uow = ConnectionFactory.GetSession())
            {
                // The Deleted = 0 condition keeps rows marked deleted from blocking the key. There
                // is no employee filter here.
                var xpoResult = new XPCollection<sal_versicherungen>(uow)
                {
                    Criteria = CriteriaOperator.Parse($"fk_plzort.key_plzortnr == {fk.Value} && Deleted = 0"),
                };
                // The label comes from GetBezeichnung() rather than a raw field.
                return xpoResult.IsNullOrEmpty()
                    ? (true, new List<string>())
                    : (false, xpoResult.Select(x => string.Format(Resources.VersOrtschaftenFkChecker_CheckFk_Versicherung___0_, x.GetBezeichnung())).ToList());
            }
        }
    }
}
