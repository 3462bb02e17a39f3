/*
 * Describes a child of an employee with name, birth date and a child allowance window.
 */
using Commons;
using System;

namespace Payroll.Model.API
{
    public interface IEmployeeChild
    {
        int Id { get; set; }
        int EmployeeId { get; set; }
        string LastName { get; set; }
        string FirstName { get; set; }
        DateTime BirthDate { get; set; }
        /// <summary>
        /// ChildAllowanceFrom has only a getter, so callers cannot set the start through this
        /// interface. The end date stays settable.
        /// </summary>
        DateTime? ChildAllowanceFrom { get; }
        DateTime? ChildAllowanceTill { get; set; }
    }
}
