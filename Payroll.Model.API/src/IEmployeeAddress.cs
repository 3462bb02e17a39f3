/*
 * Assigns an address to an employee by id and flags whether it is the payroll sheet address.
 */
namespace Payroll.Model.API
{
    public interface IEmployeeAddress
    {
        int Id { get; set; }
        
        int EmployeeId { get; set; }
        IAddress Address { get; set; }
        bool IsPayrollSheetAddress { get; set; }
    }
}
