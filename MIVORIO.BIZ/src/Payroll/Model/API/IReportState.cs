/*
 * One employee's published report of a period: its bytes and the errors of its making.
 */
using Payroll.Model.Impl;

namespace Payroll.Model.API
{
    public interface IReportState
    {
        int EmployeeId { get; }
        IReportPeriod ReportPeriod { get; }
        string Error { get; }
        byte[] ReportData { get; }
    }
}
