/*
 * Ties a salary-cycle history entry to one employee object.
 */
using Commons;
using Payroll.Enums;

namespace Payroll.Model.API
{
    public interface IEmployeeHistory: IHistory
    {
        IEmployee Employee { get; set; }
    }
}
