/*
 * The value of a reserve wage code of a position (sal_mitarbeiterreslohncode), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmployeeSalaryCode : IEmployeeSalaryCode
    {
        public int Number { get; set; }
        public int Value { get; set; }
        public int EmployeeId { get; set; }
        public int EmploymentId { get; set; }
    }
}
