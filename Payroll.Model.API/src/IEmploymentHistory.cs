/*
 * Ties a salary-cycle history entry to one employment object.
 */
namespace Payroll.Model.API
{
    public interface IEmploymentHistory: IHistory
    {
        IEmployment Employment { get; set; }
    }
}
