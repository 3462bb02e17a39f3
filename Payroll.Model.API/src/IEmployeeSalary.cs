/*
 * Holds one double salary value for an employment, tagged with an int sort key.
 */
using Commons;

namespace Payroll.Model.API
{
    public interface IEmployeeSalary
    {
        int EmploymentId { get; set; }
        int Sortkey { get; set; }
        double Value { get; set; }
    }
}
