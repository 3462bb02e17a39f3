/*
 * An employee as a history row holds it for one salary cycle (sal_mitarbeiter_h), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmployeeHistory : IEmployeeHistory
    {
        public ISalaryCycle SalaryCycle { get; set; }
        public IEmployee Employee { get; set; }
    }
}
