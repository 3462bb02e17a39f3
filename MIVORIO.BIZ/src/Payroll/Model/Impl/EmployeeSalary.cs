/*
 * A salary value of a position by sort key (sal_mitarbeitersalaer), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmployeeSalary : IEmployeeSalary
    {
        public int EmploymentId { get; set; }
        public int Sortkey { get; set; }
        public double Value { get; set; }
    }
}
