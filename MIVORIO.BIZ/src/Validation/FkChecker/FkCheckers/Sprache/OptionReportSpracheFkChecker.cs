/*
 * Checks whether the options record's ReportSprache equals the given language key. Only the first
 * sal_optionen row is read.
 */
using Commons;

using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;

using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers.Sprache
{
    internal class OptionReportSpracheFkChecker : IFkChecker
    {
        public (bool, List<string>) CheckFk(int? fk)
        {
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
            // FirstOrDefault takes the first options row, or null when the table is empty.
            sal_optionen oe = new XPCollection<sal_optionen>(session).FirstOrDefault();

            // An empty options table, an unset ReportSprache or a different value all mean the key
            // is not used here.
            if (oe == null || !oe.ReportSprache.HasValue || oe.ReportSprache.Value != fk.Value)
                return (true, new List<string>());

            return (false, Properties.Resources.OptionReportSpracheFkChecker_CheckFk_Optionen___Reportsprache.AsList());
        }
    }
}
