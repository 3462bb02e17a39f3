/*
 * A publishing header (sal_publishing): one per payroll run for run reports or one per year for certificates.
 */
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.Impl
{
    public class Publishing : ModelBase<int>
    {
        public override int Id { get; set; }
        public int ReportType { get; set; }
        public int? FkLohnlauf { get; set; }
        public int? Year { get; set; }
    }
}
