/*
 * Lists the names of enabled sal_report rows whose fk_sprache equals the given key. A null key or
 * no match passes.
 */
using Commons.API.i18n;
using Commons;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Sprache
{
    internal class ReportSpracheFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            XPCollection<sal_report> col = new XPCollection<sal_report>(session);
            // The query leaves out disabled reports, so they never block the key.
            col.Criteria = CriteriaOperator.Parse($"fk_sprache == {fk.Value} && Enabled = 1");
            List<sal_report> lcol = col.ToList();
            // Each message is the report name from I18nUtils.GetReportname, one per row, in the
            // order the query returns them.
            return lcol.IsNullOrEmpty() ? (true, new List<string>()) : (false, lcol.Select(I18nUtils.GetReportname).ToList());
        }
    }
}
