/*
 * Holds, for one employee and report period, the produced report bytes and any error text.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class ReportState : IReportState
    {
        public int EmployeeId { get; set; }
        public IReportPeriod ReportPeriod { get; set; }
        public string Error { get; set; }
        public byte[] ReportData { get; set; }
    }
}
