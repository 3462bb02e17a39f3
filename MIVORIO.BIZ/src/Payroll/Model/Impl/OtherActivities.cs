/*
 * An employee's other activities in a salary cycle (tax-at-source side jobs), as ModelConverter builds them.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class OtherActivities : IOtherActivities
    {
        public int EmployeeId { get; set; }
        public ISalaryCycle SalaryCycle { get; set; }
        public decimal? TotalActivityRate { get; set; }
        public decimal? TotalSalaryValue { get; set; }
        public int Type { get; set; }
    }
}
