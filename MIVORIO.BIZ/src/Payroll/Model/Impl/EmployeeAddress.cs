/*
 * One address of an employee (sal_mitarbeiteradressen), as ModelConverter builds it.
 */
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmployeeAddress : IEmployeeAddress
    {
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public IAddress Address { get; set; }
        public bool IsPayrollSheetAddress { get; set; }
    }
}
