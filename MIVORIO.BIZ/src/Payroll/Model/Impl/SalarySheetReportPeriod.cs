/*
 * The report period of one payroll run's reports (salary sheets).
 */
namespace Payroll.Model.Impl
{
    public class SalarySheetReportPeriod : IReportPeriod
    {
        public SalarySheetReportPeriod(int salaryCycle)
        {
            SalaryCycle = salaryCycle;
        }

        public ReportLinkedServiceType Type => ReportLinkedServiceType.LLReports;
        public int? SalaryCycle { get; }
        public int? Year => null;
    }
}
