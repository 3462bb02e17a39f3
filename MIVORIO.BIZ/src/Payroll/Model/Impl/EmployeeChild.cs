/*
 * A child of an employee (sal_mitarbeiterkinder), as ModelConverter builds it. No start of the child allowance is
 * stored, so it runs from the birth date.
 */
using System;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class EmployeeChild : IEmployeeChild
    {
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public DateTime BirthDate { get; set; }
        public DateTime? ChildAllowanceFrom => BirthDate;
        public DateTime? ChildAllowanceTill { get; set; }
        public DateTime? TasFrom { get; set; }
        public DateTime? TasTill { get; set; }
    }
}
