/*
 * The period a published report belongs to: a payroll run (SalaryCycle) or a year, by report type.
 */
namespace Payroll.Model.Impl
{
    public interface IReportPeriod
    {
        ReportLinkedServiceType Type { get; }
        int? SalaryCycle { get; }
        int? Year { get; }
    }
}
